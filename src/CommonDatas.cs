/*
 * Wraps the message object given to the filter and, when it is an XmlDocument, keeps one
 * XPathNavigator over it that the variables, parameters and XPath interpreter here evaluate
 * against. Callers compile expressions through it. The string overload compiles bare text, while
 * the XPath overload also attaches a namespace manager built from that XPath's prefix table. When
 * the message is not an XmlDocument, the navigator stays null and every compile or namespace
 * request returns null, so the evaluators fall back to their null or false results.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// 公共数据
    /// </summary>
    public class CommonDatas
    {
        #region private members 
        /// <summary>
        /// 消息对象(System.Xml.XmlDocument)
        /// </summary>
        private object _msgObj;
        /// <summary>
        /// XPathNavigator
        /// </summary>
        private XPathNavigator _nav;

        #endregion 

        #region constructor functions 

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msgObj">消息对象</param>
        public CommonDatas(object msgObj)
        {
            _msgObj = msgObj;
            if (msgObj != null)
            {
                if (msgObj is XmlDocument)
                {
                    XmlDocument xmlDoc = msgObj as XmlDocument;
                    // The navigator is created once here; other members read it through XPathNav
                    // and compile against it.
                    _nav = xmlDoc.CreateNavigator();
                }
            }
        }

        #endregion

        #region public members 

        /// <summary>
        /// 消息对象
        /// </summary>
        public object MsgObj
        {
            get { return _msgObj; }
        }

        /// <summary>
        /// XPathNavigator
        /// </summary>
        public XPathNavigator XPathNav
        {
            get { return _nav; }
        }

        #endregion 

        #region public function 

        /// <summary>
        /// 获取XPath编译后的Expression实例
        /// </summary>
        /// <param name="sExpression">XPath表达式</param>
        /// <returns>编译后的XPathExpression实例</returns>
        public XPathExpression GetXPathExpression(string sExpression)
        {
            // Null or empty text returns null instead of compiling; malformed text makes Compile
            // throw an XPathException.
            if (_nav != null && sExpression !=null && sExpression.Length > 0)
            {
                return _nav.Compile(sExpression);
            }
            return null;
        }

        /// <summary>
        /// 获取XPath编译后的Expression实例,附带命名空间列表
        /// </summary>
        /// <param name="xpath">XPath表达式</param>
        /// <returns>编译后的XPathExpression实例</returns>
        public XPathExpression GetXPathExpression(XPath xpath)
        {
            // Unlike the string overload, this one also rejects whitespace-only text, so "  "
            // gives null.
            if (_nav != null && xpath !=null && xpath.Value != null && xpath.Value.Trim().Length > 0)
            {
                XPathExpression exp = _nav.Compile(xpath.Value);
                XmlNamespaceManager nsmanager = GetXmlNamespaceManager(xpath);
                // With no namespaces the expression gets no context, so only unprefixed names in
                // it can be resolved.
                if (nsmanager != null )
                {
                    exp.SetContext(nsmanager);
                }
                return exp;
            }
            return null;
        }

        /// <summary>
        /// 获取命名空间管理实例
        /// </summary>
        /// <param name="xpath">XPath实例</param>
        /// <returns>命名空间管理实例</returns>
        public XmlNamespaceManager GetXmlNamespaceManager(XPath xpath)
        {
            if ( _nav != null && xpath != null && xpath.NameSpaces != null && xpath.NameSpaces.Count > 0)
            {
                // A fresh NameTable and manager are built on every call. Each URI is cast to
                // string, so NameSpaces must hold string values.
                NameTable myTable = new NameTable();
                XmlNamespaceManager nsmanager = new XmlNamespaceManager(myTable);
                foreach (string sName in xpath.NameSpaces.Keys)
                {
                    nsmanager.AddNamespace(sName, (string)xpath.NameSpaces[sName]);
                }
                return nsmanager;
            }
            return null;
        }
    
        #endregion
    }
}
