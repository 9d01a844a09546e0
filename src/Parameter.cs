/*
 * Defines a typed parameter, with a name and an index, whose value is either its own constant text
 * or a value read from the message by an XPath. Init reads the name, index, type and source
 * attributes, then either the element text or an xpath child; ToXmlNode writes the same shape
 * back. Value converts on each read according to DataType: constants from their stored text,
 * message values from the first selected node's text or from a scalar XPath result.
 * ConvertDataType maps CLR type names to the same type keywords the configuration uses.
 */
using System;
using System.Xml;
using System.Xml.XPath;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// myxpath 函数参数类
    /// </summary>
    public class Parameter : SelsaRo.AIF.MOM.Common.IXMLNodeSerialization
    {
        #region private members 

        /// <summary>
        /// Supplies the navigator for message-part parameters; constants do not use it.
        /// </summary>
        private CommonDatas _commonDataObj;
        private EnumValueType _dataType;
        private string _name = "";
        /// <summary>
        /// Defaults to 1, but Init always overwrites it from the required index attribute.
        /// </summary>
        private int _iIndex = 1;
        /// <summary>
        /// Constant by default, so a parameter built in code reads _sValue until SourceType
        /// changes.
        /// </summary>
        private EnumParamSourceType _sourceType = EnumParamSourceType.Const;
        /// <summary>
        /// Holds the raw text of a constant, which is converted only when Value is read.
        /// </summary>
        private string _sValue = "";
        /// <summary>
        /// Null until Init finds an xpath child or a caller sets it; a message-part parameter
        /// without one reads as null.
        /// </summary>
        private XPath _xPath;

        #endregion 


        #region constructor functions 

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commonDataObj">处理业务数据</param>
        public Parameter(CommonDatas commonDataObj) 
        {
            _commonDataObj = commonDataObj;
        }
        #endregion
    
        #region public members 

        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 参数索引
        /// </summary>
        public int Index
        {
            get { return _iIndex; }
            set { _iIndex = value; }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public EnumValueType DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        /// <summary>
        /// 来源类型
        /// </summary>
        public EnumParamSourceType SourceType
        {
            get { return _sourceType; }
            set { _sourceType = value; }
        }

        /// <summary>
        /// XPath
        /// </summary>
        public XPath XPath
        {
            get { return _xPath; }
            set { _xPath = value; }
        }

        /// <summary>
        /// 值
        /// </summary>
        public object Value
        {
            get 
            {
                if (SourceType == EnumParamSourceType.Const)
                {
                    // Conversion happens on every read. For example, type int with text "42" gives
                    // Int32 42, while "abc" makes Convert throw a FormatException.
                    return ConvertDataByObject(_sValue);
                }
                else
                {
                    // Message-part reads need an XmlDocument message and a non-blank XPath;
                    // otherwise Value is null.
                    if (_commonDataObj != null && _commonDataObj.XPathNav != null && _xPath != null && _xPath.Value != null && _xPath.Value.Trim().Length > 0)
                    {
                        XPathExpression exp = _commonDataObj.GetXPathExpression(_xPath);
                        if ( exp != null )
                        {
                            if (exp.ReturnType == XPathResultType.NodeSet)
                            {
                                XPathNodeIterator nodeIterator = _commonDataObj.XPathNav.Select(exp);
                                if (nodeIterator.Count > 0)
                                {
                                    nodeIterator.MoveNext();
                                    // Takes the first selected node's string value and converts it
                                    // with the current culture's rules, e.g. "12.5" with type
                                    // double gives 12.5 where '.' is the decimal separator.
                                    return ConvertData(nodeIterator.Current.Value);
                                }
                                // An empty node set gives null, not a default value of the target
                                // type.
                                return null;
                            }
                            else if (exp.ReturnType == XPathResultType.Error)
                            {
                                return null;
                            }
                            else
                            {
                                // Scalar results such as count(...) come back as double, so type
                                // int turns 3.0 into 3. Convert.ToInt32 rounds halves to even, so
                                // 2.5 becomes 2.
                                return ConvertDataByObject(_commonDataObj.XPathNav.Evaluate(exp));
                            }
                        }
                    }
                }
                return null;
            }
            // The text form is stored whatever SourceType is, but it affects Value only while the
            // parameter is constant.
            set { _sValue = value.ToString(); }
        }

        #endregion 

        #region private function 
        /// <summary>
        /// 按照数据类型转换数据
        /// </summary>
        /// <param name="data">数据对象</param>
        /// <returns>转换后对象</returns>
        private object ConvertDataByObject(object data)
        {
            // Used for constant text and for scalar XPath results. OP_String uses ToString, so a
            // double 3 becomes "3".
            switch (DataType)
            {
                case EnumValueType.OP_String:
                    return data.ToString();
                case EnumValueType.OP_Short:
                    return Convert.ToInt16(data);
                case EnumValueType.OP_Int:
                    return Convert.ToInt32(data);
                case EnumValueType.OP_Long:
                    return Convert.ToInt64(data);
                case EnumValueType.OP_Double:
                    return Convert.ToDouble(data);
                case EnumValueType.OP_Decimal:
                    return Convert.ToDecimal(data);
                case EnumValueType.OP_Datetime:
                    return Convert.ToDateTime(data);
                default:
                    return string.Format("{0}", data);
            }
        }

        /// <summary>
        /// 按照数据类型转换数据
        /// </summary>
        /// <param name="sData">数据字符串</param>
        /// <returns>转换后对象</returns>
        private object ConvertData(string sData)
        {
            // Used on node text, so a string type returns the text itself.
            switch (DataType)
            {
                case EnumValueType.OP_String:
                    return sData;
                case EnumValueType.OP_Short:
                    return Convert.ToInt16(sData);
                case EnumValueType.OP_Int:
                    return Convert.ToInt32(sData);
                case EnumValueType.OP_Long:
                    return Convert.ToInt64(sData);
                case EnumValueType.OP_Double:
                    return Convert.ToDouble(sData);
                case EnumValueType.OP_Decimal:
                    return Convert.ToDecimal(sData);
                case EnumValueType.OP_Datetime:
                    return Convert.ToDateTime(sData);
                default:
                    return sData;
            }
        }
        #endregion 
        #region public functions 

        /// <summary>
        /// 转换数据类型
        /// </summary>
        /// <param name="t">转换数据类型</param>
        /// <returns>输出数据字符串类型</returns>
        public string ConvertDataType(Type t)
        {
            // Uses the full type name; for example, typeof(int) gives System.Int32, which maps to
            // "int".
            return ConvertDataType(t.FullName);
        }

        /// <summary>
        /// 转换数据类型
        /// </summary>
        /// <param name="clsFullName">测试用的数据类型的类的FULL名称</param>
        /// <returns>输出的XML数据类型定义</returns>
        public string ConvertDataType(string clsFullName)
        {
            if (clsFullName == typeof(System.String).FullName)
            {
                return "string";
            }
            else if (clsFullName == typeof(System.Int16).FullName)
            {
                return "short";
            }
            else if (clsFullName == typeof(System.Int32).FullName)
            {
                return "int";
            }
            else if (clsFullName == typeof(System.Int64).FullName)
            {
                return "long";
            }
            else if (clsFullName == typeof(System.Double).FullName)
            {
                return "double";
            }
            else if (clsFullName == typeof(System.Decimal).FullName)
            {
                return "decimal";
            }
            else if (clsFullName == typeof(System.DateTime).FullName)
            {
                return "datetime";
            }
            // Any other type, such as System.Single, has no keyword and returns null.
            return null;
        }

        #endregion 
        #region IXMLNodeSerialization 成员

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <returns></returns>
        public bool Init(XmlNode node)
        {
            if (node.Attributes["name"] != null)
            {
                _name = node.Attributes["name"].Value;
            }
            // The index, type and source attributes are required, while name is optional. Index
            // text that is not an integer makes int.Parse throw a FormatException.
            Index = int.Parse(node.Attributes["index"].Value);
            DataType = EnumUtil.ToEnumValueTypeFromString(node.Attributes["type"].Value);
            SourceType = EnumUtil.ToEnumParamSourceTypeFromString(node.Attributes["source"].Value);
            if (SourceType == EnumParamSourceType.Const)
            {
                // The element's text, as ToXmlNode writes it back.
                _sValue = node.InnerText;
            }
            else
            {
                // Message-part parameters read an optional xpath child; without it _xPath keeps
                // its previous value.
                XmlNode xpathNode = node.SelectSingleNode("xpath");
                if (xpathNode != null)
                {
                    _xPath = new XPath();
                    // Init returns true whatever the XPath's own Init reports.
                    _xPath.Init(xpathNode);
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
            XmlElement elem = dom.CreateElement("param");

            XmlAttribute attrName = dom.CreateAttribute("name");
            attrName.Value = _name;
            XmlAttribute attrIndex = dom.CreateAttribute("index");
            attrIndex.Value = Index.ToString();
            XmlAttribute attrType = dom.CreateAttribute("type");
            attrType.Value = EnumUtil.ToStringFromEnumValueType(DataType);
            XmlAttribute attrSource = dom.CreateAttribute("source");
            attrSource.Value = EnumUtil.ToStringFromEnumParamSourceType(SourceType);

            elem.Attributes.Append(attrName);
            elem.Attributes.Append(attrIndex);
            elem.Attributes.Append(attrType);
            elem.Attributes.Append(attrSource);
            if (SourceType == EnumParamSourceType.Const)
            {
                // Writes the converted value, not the raw text, so "007" with type int is written
                // back as "7". Text that fails conversion makes this line throw.
                XmlText textElem = dom.CreateTextNode(Value.ToString());
                elem.AppendChild(textElem);
            }
            else
            {
                // A missing or blank XPath leaves the element without an xpath child.
                if (_xPath != null)
                {
                    XmlNode xpathNode = _xPath.ToXmlNode(dom);
                    if (xpathNode != null)
                    {
                        elem.AppendChild(xpathNode);
                    }
                }
            }
            return elem;
        }

        #endregion
    }
}
