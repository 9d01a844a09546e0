/*
 * Defines a variable whose value is read from the message by an XPath taken from its
 * message-part/xpath child. Each read of Value compiles that XPath with its namespaces through the
 * shared CommonDatas and evaluates it against the message navigator. The value therefore follows
 * the current message instead of being cached. A node-set result gives the first selected node's
 * string value; other result kinds give the evaluated result formatted as a string.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// message-part 类型变量定义
    /// </summary>
    public class MsgPartVariable : ExpVariable
    {
        #region private members 

        /// <summary>
        /// XPath实例
        /// </summary>
        private XPath _xPath = new XPath();

        #endregion 

        #region constructor member functions

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commonDataObj">处理业务数据</param>
        public MsgPartVariable(CommonDatas commonDataObj) : base(commonDataObj)
        {
            Source = EnumSourceType.MsgPart;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sID">ID</param>
        /// <param name="commonDataObj">处理业务数据</param>
        public MsgPartVariable(string sID, CommonDatas commonDataObj) : base(commonDataObj)
        {
            ID = sID;
            Source = EnumSourceType.MsgPart;
        }
        #endregion

        #region public members 
        /// <summary>
        /// XPath实例
        /// </summary>
        public XPath XPath
        {
            get { return _xPath; }
            set { _xPath = value; }
        }

        /// <summary>
        /// 值
        /// </summary>
        public override object Value
        {
            get 
            {
                // Null when there is no navigator (the message is not an XmlDocument) or the XPath
                // is blank.
                if (_commonDataObj != null && _commonDataObj.XPathNav != null && _xPath != null && _xPath.Value !=null && _xPath.Value.Trim().Length > 0)
                {
                    XPathExpression exp = _commonDataObj.GetXPathExpression(_xPath);
                    if ( exp != null )
                    {
                        if (exp.ReturnType == XPathResultType.NodeSet)
                        {
                            // Only the first selected node is used; for example, //price over
                            // three price nodes returns the text of the first one.
                            XPathNodeIterator nodeIterator = _commonDataObj.XPathNav.Select(exp);
                            // An empty node set falls through to the final null.
                            if (nodeIterator.Count > 0)
                            {
                                nodeIterator.MoveNext();
                                return nodeIterator.Current.Value;
                            }
                        }
                        else if (exp.ReturnType == XPathResultType.Error)
                        {
                            return null;
                        }
                        else
                        {
                            // Numbers and booleans are formatted with string.Format. For example,
                            // count(//item) with 3 items gives "3", and a true comparison gives
                            // "True".
                            return string.Format("{0}", _commonDataObj.XPathNav.Evaluate(exp));
                        }
                    }
                }
                return null;
            }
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
            if (base.Init(node))
            {
                // The XPath must sit at message-part/xpath; without it Init returns false.
                XmlNode xpathNode = node.SelectSingleNode("message-part/xpath");
                if (xpathNode != null)
                {
                    // Namespaces are added to the existing XPath instance, which starts empty from
                    // the field initializer.
                    return _xPath.Init(xpathNode);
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
            // The message-part element is written even when the XPath is blank and serializes to
            // null, so the element is left empty.
            XmlElement partElem = dom.CreateElement("message-part");

            if (_xPath != null)
            {
                XmlNode xpathNode = _xPath.ToXmlNode(dom);
                if (xpathNode != null)
                {
                    partElem.AppendChild(xpathNode);
                }
            }
            varNode.AppendChild(partElem);

            return varNode;
        }

        #endregion
        #endregion
    }
}
