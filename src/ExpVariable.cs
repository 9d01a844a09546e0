/*
 * Serves as the base for expression variables. It carries the id that expressions refer to, the
 * source kind and an optional description, plus the CommonDatas that subclasses read their values
 * from. Init and ToXmlNode handle these common attributes on a variable element, and each subclass
 * calls them before handling its own child element. Value throws unless a subclass overrides it.
 */
using System;
using System.Xml;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// exp 表达式中变量抽象类
    /// </summary>
    public abstract class ExpVariable :  SelsaRo.AIF.MOM.Common.IXMLNodeSerialization
    {
        #region private members 
        /// <summary>
        /// ID
        /// </summary>
        private string _sID = "";
        /// <summary>
        /// 变量值来源类型
        /// </summary>
        private EnumSourceType _source;
        /// <summary>
        /// 描述
        /// </summary>
        private string _sDescription = "";
        /// <summary>
        /// 业务数据对象
        /// </summary>
        protected CommonDatas _commonDataObj;

        #endregion 

        #region constructor functions 
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commonDataObj">处理业务数据</param>
        public ExpVariable( CommonDatas commonDataObj ) 
        {
            // Kept in a protected field so that subclasses evaluate against the shared message.
            _commonDataObj = commonDataObj;
        }

        #endregion

        #region public members 

        /// <summary>
        /// ID
        /// </summary>
        public string ID
        {
            get { return _sID; }
            set { _sID = value; }
        }

        /// <summary>
        /// 变量值来源类型
        /// </summary>
        public EnumSourceType Source
        {
            get { return _source; }
            set { _source = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return _sDescription; }
            set 
            {
                // Null is ignored, so Description is never null and ToXmlNode can always write it.
                if (value != null )
                {
                    _sDescription = value;
                }
            }
        }

        /// <summary>
        /// 值
        /// </summary>
        public virtual object Value
        {
            // Values for an expression must come from a subclass; reading Value on a type that
            // does not override it throws NotSupportedException.
            get { throw new NotSupportedException("property 'Value' not supported"); }
        }
        #endregion 

        #region IXMLNodeSerialization 成员

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="node">变量XmlNode</param>
        /// <returns></returns>
        public virtual bool Init(XmlNode node)
        {
            if (node == null)
            {
                return false;
            }
            // The id and source attributes are required. Description is optional and keeps its
            // empty default when absent.
            ID = node.Attributes["id"].Value;
            Source = EnumUtil.ToEnumSourceTypeFromString(node.Attributes["source"].Value);
            if (node.Attributes["description"] != null)
            {
                Description = node.Attributes["description"].Value;
            }
            return true;
        }

        /// <summary>
        /// 转换为XML节点
        /// </summary>
        /// <param name="dom">global dom</param>
        /// <returns>变量XmlNode</returns>
        public virtual XmlNode ToXmlNode(XmlDocument dom)
        {
            XmlElement elem = dom.CreateElement("variable");

            XmlAttribute attrId = dom.CreateAttribute("id");
            attrId.Value = ID;

            XmlAttribute attrSource = dom.CreateAttribute("source");
            attrSource.Value = EnumUtil.ToStringFromEnumSourceType(Source);

            // The description attribute is written even when it is empty, so the output always
            // carries all three attributes.
            XmlAttribute attrDesp = dom.CreateAttribute("description");
            attrDesp.Value = Description;

            elem.Attributes.Append(attrId);
            elem.Attributes.Append(attrSource);
            elem.Attributes.Append(attrDesp);
            return elem;
        }

        #endregion
    }
}
