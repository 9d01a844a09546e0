/*
 * Serves as the base for script interpreters: it holds the interpreter kind, reads it from the
 * type attribute in Init and writes it back as an interpreter element. Evaluate returns null here.
 * Subclasses override Evaluate, and they extend Init and ToXmlNode by calling the base first, so
 * the type attribute is handled in one place.
 */
using System;
using System.Xml;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// Exp脚本解释器抽象类
    /// </summary>
    public abstract class ExpInterpreter : SelsaRo.AIF.MOM.Common.IXMLNodeSerialization
    {
        #region private members 

        /// <summary>
        /// This is the kind that ToXmlNode writes. Subclass constructors set it, and Init
        /// overwrites it from the configuration.
        /// </summary>
        private EnumInterpreterType _type;

        #endregion 


        #region constructor functions 
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExpInterpreter() 
        { 
        }
        #endregion
    
        #region public members 
        /// <summary>
        /// 解释器类型
        /// </summary>
        public EnumInterpreterType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        #endregion 

        #region public functions 
        /// <summary>
        /// 执行解释
        /// </summary>
        /// <param name="sExpScript">表达式脚本</param>
        /// <param name="commonDataObj">业务数据</param>
        /// <returns></returns>
        public virtual object Evaluate(object sExpScript, CommonDatas commonDataObj)
        {
            // default is null
            return null;
        }

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <returns></returns>
        public virtual bool Init(XmlNode node)
        {
            // The type attribute is required: without it the indexer yields null and reading Value
            // throws. Unknown text becomes XPath.
            Type = EnumUtil.ToEnumInterpreterTypeFromString(node.Attributes["type"].Value);
            return true;
        }

        #region IXMLNodeSerialization 成员

        /// <summary>
        /// 转换为XML节点
        /// </summary>
        /// <param name="dom">global dom</param>
        /// <returns>变量XmlNode</returns>
        public virtual XmlNode ToXmlNode(XmlDocument dom)
        {
            // Subclasses append their own children to this element.
            XmlElement elem = dom.CreateElement("interpreter");
            XmlAttribute attrType = dom.CreateAttribute("type");
            attrType.Value = EnumUtil.ToStringFromEnumInterpreterType(Type);
            elem.Attributes.Append(attrType);
            return elem;
        }

        #endregion
        #endregion 
    }
}
