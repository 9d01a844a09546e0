/*
 * Holds one XPath expression text together with a prefix-to-URI table used to resolve namespaced
 * names in it. Init reads the value attribute and any namespaces/ns children. ToXmlNode writes the
 * same element back and returns null for a blank expression, so owners can skip it. AddNameSpace
 * creates the table lazily and rejects blank or repeated prefixes. IsValid compiles and evaluates
 * the expression once against a sample document to check it before use, while CommonDatas builds
 * its namespace manager from the same table for real evaluation.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// XPath 表达式
    /// </summary>
    public class XPath : SelsaRo.AIF.MOM.Common.IXMLNodeSerialization
    {
        #region private members 

        /// <summary>
        /// XPath 命名空间列表
        /// </summary>
        private Hashtable _nameSpaces;
        /// <summary>
        /// XPath 表达式
        /// </summary>
        private string _sXPath = "";

        #endregion 

        #region constructor functions 

        /// <summary>
        /// 构造函数
        /// </summary>
        public XPath() 
        {
        }
        /// <summary>
        /// Sets only the text; NameSpaces stays null until it is assigned or AddNameSpace is
        /// called.
        /// </summary>
        public XPath(string sXPath) 
        {
            Value = sXPath;
        }
        #endregion

        #region public members 
        /// <summary>
        /// XPath 表达式
        /// </summary>
        public string Value
        {
            get { return _sXPath; }
            set { _sXPath = value; }
        }

        /// <summary>
        /// XPath 命名空间列表
        /// </summary>
        public Hashtable NameSpaces
        {
            get { return _nameSpaces; }
            set { _nameSpaces = value; }
        }

        /// <summary>
        /// 增加一个NameSpace
        /// </summary>
        /// <param name="sName">名</param>
        /// <param name="sURI">URI</param>
        /// <returns>成功/失败</returns>
        public bool AddNameSpace(string sName,string sURI)
        {
            if (_nameSpaces == null)
            {
                _nameSpaces = new Hashtable();
            }
            // The table is created before validation, so even a rejected call leaves NameSpaces
            // non-null.
            if (sName == null || sName.Trim() == "")
            {
                return false;
            }
            // The first URI for a prefix wins; a later call with the same prefix returns false.
            if (_nameSpaces.ContainsKey(sName))
            {
                return false;
            }
            _nameSpaces.Add(sName,sURI);
            return true;
        }

        /// <summary>
        /// check whether xpath is valid
        /// </summary>
        /// <param name="sampleDom">sample Dom</param>
        /// <returns>valid or not</returns>
        public bool IsValid(XmlDocument sampleDom)
        {
            try
            {
                // Any failure while compiling or evaluating is caught and reported as false.
                XPathNavigator nav = sampleDom.CreateNavigator();

                XPathExpression exp = nav.Compile(Value);

                if (_nameSpaces != null && _nameSpaces.Count > 0)
                {
                    NameTable myTable = new NameTable();
                    XmlNamespaceManager nsmanager = new XmlNamespaceManager(myTable);
                    foreach (string sName in NameSpaces.Keys)
                    {
                        nsmanager.AddNamespace(sName, (string)NameSpaces[sName]);
                    }
                    exp.SetContext(nsmanager);
                }

                // Expressions whose compiled result type is Error are rejected before evaluation.
                if (exp.ReturnType == XPathResultType.Error)
                {
                    return false;
                }

                // Evaluated once so that errors appearing only at run time are also caught; a
                // prefixed name with no namespace context is one such error.
                nav.Evaluate(exp);
                return true;
            }
            catch
            {
            }
            return false;
        }

        #region IXMLNodeSerialization 成员

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <returns></returns>
        public bool Init(XmlNode node)
        {
            if (node == null)
            {
                return false;
            }
            // The value attribute is required. Namespaces are added to any already present,
            // without clearing them first.
            _sXPath = node.Attributes["value"].Value;
            XmlNodeList nsNodeList = node.SelectNodes("namespaces/ns");
            if (nsNodeList != null)
            {
                foreach (XmlNode nsNode in nsNodeList)
                {
                    string sPrefix = nsNode.Attributes["prefix"].Value;
                    string sNSValue = nsNode.Attributes["value"].Value;
                    // A blank or repeated prefix is dropped without any error, since the
                    // AddNameSpace result is not used.
                    AddNameSpace(sPrefix,sNSValue);
                }
            }
            return true;
        }

        /// <summary>
        /// 转换为XML节点
        /// </summary>
        /// <param name="dom">global dom</param>
        /// <returns>变量XmlNode</returns>
        public XmlNode ToXmlNode(XmlDocument dom)
        {
            // Blank expressions are not serialized, and callers skip appending a null node.
            if (_sXPath == null || _sXPath.Trim().Length == 0)
            {
                return null;
            }
            XmlElement elem = dom.CreateElement("xpath");
            XmlAttribute attrXPath = dom.CreateAttribute("value");
            attrXPath.Value = _sXPath;
            elem.Attributes.Append(attrXPath);
            // The namespaces wrapper is written only when there is at least one prefix.
            if (_nameSpaces != null && _nameSpaces.Count > 0)
            {
                XmlElement elemNSs = dom.CreateElement("namespaces");
                foreach (string sPrefix in _nameSpaces.Keys)
                {
                    XmlElement elemNS = dom.CreateElement("ns");
                    XmlAttribute attrPrefix = dom.CreateAttribute("prefix");
                    attrPrefix.Value = sPrefix;
                    XmlAttribute attrNSValue = dom.CreateAttribute("value");
                    attrNSValue.Value = (string)_nameSpaces[sPrefix];
                    elemNS.Attributes.Append(attrPrefix);
                    elemNS.Attributes.Append(attrNSValue);
                    elemNSs.AppendChild(elemNS);
                }
                elem.AppendChild(elemNSs);
            }
            return elem;
        }

        #endregion

        #endregion 
    }
}
