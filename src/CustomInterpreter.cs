/*
 * Evaluates an expression by handing it to an external extension rather than running XPath itself.
 * Init first reads the interpreter type, then the momExtendInterface element: its type attribute
 * sets the invoking kind, and each interfaceInfo name/value pair fills InterfaceInfos, all held by
 * the MomExtendInterfaceUtil helper. Evaluate packs the message object and the script text into a
 * two-element array and passes it through Invoke to that helper, returning its result unchanged.
 * ToXmlNode writes the same structure back inside the base interpreter element.
 */
using System;
using System.Collections;
using System.Xml;
using SelsaRo.AIF.MOM.Common;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// 调用自定义解释器
    /// </summary>
    public class CustomInterpreter : ExpInterpreter,IMomExtendInterface
    {
        /// <summary>
        /// 构造用户接口辅助类
        /// </summary>
        private MomExtendInterfaceUtil _momExtendInterface = new MomExtendInterfaceUtil();


        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomInterpreter()
        {
            Type = EnumInterpreterType.Custom;
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="sExpScript">表达式脚本</param>
        /// <param name="commonDataObj">业务数据</param>
        /// <returns></returns>
        public override object Evaluate(object sExpScript, CommonDatas commonDataObj)
        {
            // Argument order matters to the callee: index 0 holds the raw message object and index
            // 1 the script. The script must be a string or null, because any other type makes the
            // cast throw.
            object[] interfaceParams = new object[2];
            interfaceParams[0] = commonDataObj.MsgObj;
            interfaceParams[1] = (string)sExpScript;
            return this.Invoke(interfaceParams);
        }

        #region IXMLNodeSerialization 成员

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <returns></returns>
        public override bool Init(XmlNode node)
        {
            // The base call reads the required type attribute. A missing momExtendInterface child
            // makes Init return false.
            if (base.Init(node))
            {
                XmlNode interfaceNode = node.SelectSingleNode("momExtendInterface");
                if (interfaceNode != null)
                {
                    // The type attribute is required here; its text is parsed by
                    // ComInvokingTypeEnumUtilities.
                    ComType = ComInvokingTypeEnumUtilities.ToComInvokingTypeFromString(interfaceNode.Attributes["type"].Value);
                    XmlNodeList interfaceInfoNodeList = interfaceNode.SelectNodes("interfaceInfo");
                    foreach (XmlNode interfaceInfoNode in interfaceInfoNodeList)
                    {
                        if (interfaceInfoNode.NodeType == XmlNodeType.Element)
                        {
                            // Each entry needs both a name and a value attribute. A repeated name
                            // makes Hashtable.Add throw an ArgumentException.
                            InterfaceInfos.Add(interfaceInfoNode.Attributes["name"].Value, interfaceInfoNode.Attributes["value"].Value);
                        }

                    }
                    // A configuration with no Method entry still ends up with Method=Evaluate.
                    if (!InterfaceInfos.ContainsKey("Method"))
                    {
                        InterfaceInfos.Add("Method", "Evaluate");
                    }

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
            XmlElement elem = dom.CreateElement("momExtendInterface");

            XmlAttribute attrType = dom.CreateAttribute("type");
            attrType.Value = ComInvokingTypeEnumUtilities.ToStringFromComInvokingType(this.ComType);

            elem.Attributes.Append(attrType);

            // Writes one interfaceInfo element per table entry. Hashtable enumeration order is not
            // defined, so element order can differ from the order that was loaded.
            foreach (String key in this.InterfaceInfos.Keys)
            {
                XmlElement interfaceinfoElem = dom.CreateElement("interfaceInfo");
                XmlAttribute attrName = dom.CreateAttribute("name");
                attrName.Value = key;
                XmlAttribute attrValue = dom.CreateAttribute("value");
                attrValue.Value = (string)this.InterfaceInfos[key];
                interfaceinfoElem.Attributes.Append(attrName);
                interfaceinfoElem.Attributes.Append(attrValue);

                elem.AppendChild(interfaceinfoElem);
            }
            // The extension element is nested inside the base interpreter element, which is where
            // Init looks for it.
            varNode.AppendChild(elem);

            return varNode;
        }

        #endregion

        #region IMomExtendInterface 成员;
        /// <summary>
        /// 接口信息表
        /// </summary>
        public Hashtable InterfaceInfos
        {
            // Both properties delegate to the helper, so setting them here changes what Invoke
            // uses.
            get { return this._momExtendInterface.InterfaceInfos; }
            set { this._momExtendInterface.InterfaceInfos = value; }
        }

        /// <summary>
        /// 调用类型
        /// </summary>
        public ComInvokingType ComType
        {
            get { return this._momExtendInterface.ComType; }
            set { this._momExtendInterface.ComType = value; }
        }

        /// <summary>
        /// 对调用进行封装
        /// </summary>
        /// <param name="args">参数</param>
        /// <returns></returns>
        public object Invoke(object[] args)
        {
            return this._momExtendInterface.Invoke(args);
        }
        #endregion
    }
}
