/*
 * Defines a variable whose value is the literal text of its environment child element. That text
 * is fixed when Init runs and returned unchanged by Value. The variable adds this child to the id,
 * source and description handled by ExpVariable, and writes it back the same way, so the text
 * round trips as a single text node.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// 环境变量定义
    /// </summary>
    public class EnvironmentVariable : ExpVariable
    {
        #region private members 
        /// <summary>
        /// 变量值
        /// </summary>
        private string _sValue = "";

        #endregion 
        #region constructor functions 
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commonDataObj">处理业务数据</param>
        public EnvironmentVariable(CommonDatas commonDataObj) : base(commonDataObj)
        {
            // Source is set here as well as read by base.Init, so a variable built in code without
            // calling Init still reports Environment.
            Source = EnumSourceType.Environment;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sID">ID</param>
        /// <param name="commonDataObj">处理业务数据</param>
        public EnvironmentVariable(string sID, CommonDatas commonDataObj) : base(commonDataObj)
        {
            ID = sID;
            Source = EnumSourceType.Environment;
        }
        #endregion

        #region public members 
        /// <summary>
        /// 值
        /// </summary>
        public override object Value
        {
            get { return _sValue; }
        }
       

        #endregion

        #region public functions 
        #region IXMLNodeSerialization 成员

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="node">变量XmlNode</param>
        /// <returns></returns>
        public override bool Init(XmlNode node)
        {
            // Fails when the base attributes are missing or there is no environment child.
            if (base.Init(node))
            {
                XmlNode envNode = node.SelectSingleNode("environment");
                if (envNode != null)
                {
                    // InnerText joins all descendant text, so any nested markup inside environment
                    // is flattened. An empty element yields an empty string value.
                    _sValue = envNode.InnerText;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 转换为XML节点
        /// </summary>
        /// <param name="dom">global dom</param>
        /// <returns>变量XmlNode</returns>
        public override XmlNode ToXmlNode(XmlDocument dom)
        {
            XmlNode varNode = base.ToXmlNode(dom);
            if (varNode == null)
            {
                return null;
            }
            XmlElement partElem = dom.CreateElement("environment");
            // Stored as element text, so characters such as < are escaped by the DOM and read back
            // intact by Init.
            XmlText textValue = dom.CreateTextNode(_sValue);
            partElem.AppendChild(textValue);
            varNode.AppendChild(partElem);
            return varNode;
        }

        #endregion
        #endregion

    }
}
