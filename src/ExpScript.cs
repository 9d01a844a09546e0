/*
 * Holds an expression's script together with the interpreter that evaluates it, and loads and
 * saves both as XML. Init reads the interpreter element's type first and uses it to choose both
 * the interpreter and the script form: an XPath object for XPath, and raw inner XML text for any
 * other type. The chosen interpreter then reads its own settings. ToXmlNode rebuilds an
 * expression-script element with the script followed by the interpreter's node, and the enums that
 * follow name interpreter, source and value types.
 */
using System;
using System.Xml;
using SelsaRo.AIF.MOM.Common;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
	public class ExpScript:IXMLNodeSerialization
	{
        /// <summary>
        /// A fresh instance holds a plain object, which is neither a string nor an XPath.
        /// Serializing before Init therefore writes no XPath content, and with a Custom interpreter
        /// type the string cast fails.
        /// </summary>
        private object _script = new object();
        private ExpInterpreter _interpreter = new XPathInterpreter();
        public ExpScript()
        {
        }
        public object Script
        {
            get { return _script; }
            set { _script = value; }
        }
        public ExpInterpreter Interpreter
        {
            get { return _interpreter; }
            set { _interpreter = value; }
        }

		public bool Init(XmlNode node)
		{
			XmlNode interpreterNode = node.SelectSingleNode("interpreter");
            // A missing interpreter element or type attribute throws here, before any state
            // changes.
            EnumInterpreterType type = EnumUtil.ToEnumInterpreterTypeFromString(interpreterNode.Attributes["type"].Value);
            if (type == EnumInterpreterType.XPath)
            {
                _interpreter = new XPathInterpreter();
                XmlNode scriptNode = node.SelectSingleNode("script/xpath");
                if (scriptNode != null)
                {
                    XPath xpath = new XPath();
                    // The result of xpath.Init is not checked, and the object is kept whatever it
                    // returns.
                    xpath.Init(scriptNode);
                    _script = xpath;
                }
                else
                {
                    // Returns false with the interpreter already replaced by a new
                    // XPathInterpreter whose Init has not run.
                    return false;
                }
            }
            else
            {
                // Any type other than XPath is handled as custom, and the raw inner XML of script
                // is kept as a string, which ToXmlNode writes back as XML. A missing script
                // element throws.
                _interpreter = new CustomInterpreter();
                _script = node.SelectSingleNode("script").InnerXml;
            }
            // The final result comes from the interpreter reading its own attributes from the same
            // interpreter element.
            return _interpreter.Init(interpreterNode);
		}

		public XmlNode ToXmlNode(XmlDocument dom)
		{
			XmlElement xmlExpressionScript = dom.CreateElement("expression-script");
			XmlElement xmlScript = dom.CreateElement("script");
			// Custom scripts must be strings of XML content. Under XPath, a script that is not an
			// XPath leaves the script element empty.
			if (_interpreter.Type == EnumInterpreterType.Custom)
			{
				xmlScript.InnerXml = (string)Script;
			}
			else if(_script!=null && _script is XPath)
			{
				XPath xpath = _script as XPath;
				XmlNode xpathNode = xpath.ToXmlNode(dom);
				if (xpathNode != null)
				{
					xmlScript.AppendChild(xpathNode);
				}
			}
			// Script comes before interpreter in the output. Init finds both by name, so this
			// order does not matter when reading back.
			xmlExpressionScript.AppendChild(xmlScript);
			XmlNode interpreterNode = _interpreter.ToXmlNode(dom);
			if (interpreterNode != null)
			{
				xmlExpressionScript.AppendChild(interpreterNode);
			}
			return xmlExpressionScript;
		}
    }

    public enum EnumInterpreterType
    {
        XPath,
        Custom
    }

    public enum EnumParamSourceType
    {
        MsgPart,
        Const,
        NoBinding
    }

    public enum EnumSourceType
    {
        MsgPart,
        Environment,
        Custom
    }
    public enum EnumValueType
    {
        OP_String,
        OP_Short,
        OP_Int,
        OP_Long,
        OP_Double,
        OP_Decimal,
        OP_Datetime

    }
}
