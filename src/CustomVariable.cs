/*
 * Produces a variable whose value comes from a call through an extend interface. Its XML
 * configuration supplies an ordered parameter list and the interface settings. Reading Value
 * evaluates each parameter and passes the results to Invoke. The IMomExtendInterface members all
 * delegate to one MomExtendInterfaceUtil instance, so ComType, InterfaceInfos and the call share
 * that object's state. Init must run before Value is useful, because it fills both the parameters
 * and the interface settings, and ToXmlNode writes the same structure back under a custom element
 * appended to the base node.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml;

using SelsaRo.AIF.MOM.Common;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
	public class CustomVariable:ExpVariable,IMomExtendInterface
	{
		/// <summary>
		/// Holds the call settings and performs the call. The three interface members below read
		/// and write it directly, so replacing InterfaceInfos through the setter replaces what Init
		/// fills and what ToXmlNode writes.
		/// </summary>
		private MomExtendInterfaceUtil _momExtendInterface = new MomExtendInterfaceUtil();
		/// <summary>
		/// Keyed by each parameter's index, so walking it by position yields argument order. The
		/// setter swaps the whole list, and entries that are not Parameter objects are skipped when
		/// serializing.
		/// </summary>
		private SortedList _paramList = new System.Collections.SortedList();
 		public SortedList ParamList {
			get { return _paramList; }
            set  { _paramList = value;}
        }

        #region IMomExtendInterface 成员
        public Hashtable InterfaceInfos
        {
            get
            {
                return _momExtendInterface.InterfaceInfos;
            }
            set
            {
                _momExtendInterface.InterfaceInfos = value;
            }
        }

        public ComInvokingType ComType
        {
            get
            {
                return _momExtendInterface.ComType;
            }
            set
            {
                _momExtendInterface.ComType = value;
            }
        }

        /// <summary>
        /// Passes args straight to the shared helper. Value calls this with null rather than an
        /// empty array when there are no parameters.
        /// </summary>
        public object Invoke(object[] args)
        {
            return _momExtendInterface.Invoke(args);
        }

        #endregion


        /// <summary>
        /// Both constructors mark the source as Custom. This one leaves ID to the base class or to
        /// Init.
        /// </summary>
        public CustomVariable(CommonDatas commonDataObj)
            : base(commonDataObj)
		{
			Source = EnumSourceType.Custom;
		}

        public CustomVariable(string sID, CommonDatas commonDataObj)
            : base(commonDataObj)
		{
			ID = sID;
			Source = EnumSourceType.Custom;
		}

        public override object Value
		{
			// Each read performs the call again. Arguments follow the key order of the sorted
			// list, which is numeric order of the "index" attribute. An
			// entry that is not a Parameter passes null in its place.
			get
			{
				if (_paramList.Count > 0)
				{
					int iParamCount = _paramList.Count;
					object[] values = new object[iParamCount];
					for (int i = 0; i < iParamCount; i++)
					{
						object paramValue = null;
						Parameter paramEntry = _paramList.GetByIndex(i) as Parameter;
						if (paramEntry != null)
						{
							paramValue = paramEntry.Value;
						}
						values[i] = paramValue;
					}
					// With parameters at indices 2 and 5 holding "a" and 7, the call receives
					// {"a", 7}, because the index values only order the arguments and are not
					// positions.
					return Invoke(values);
				}
				else
				{
					return Invoke(null);
				}
			}
		}

		public override bool Init(System.Xml.XmlNode node)
		{
			// Returns true only when the base part parses and a momExtendInterface element is
			// present. Parameters already added stay in the list even when the result is false.
			if (base.Init(node))
			{
				XmlNodeList paramListNodeList = node.SelectNodes("custom/paramList/param");
				if (paramListNodeList != null)
				{
					foreach (XmlNode n in paramListNodeList)
					{
						// Each param element becomes a Parameter sharing this variable's common
						// data. One whose Init returns false is skipped without failing the whole
						// load.
						Parameter param = new Parameter(_commonDataObj);
						if (param.Init(n))
						{
							// Keys are the numeric "index" values. A repeated index makes
							// SortedList.Add throw.
							_paramList.Add(param.Index,param);
						}
					}
				}
                XmlNode momExtendInterfaceNode = node.SelectSingleNode("custom/momExtendInterface");
                if (momExtendInterfaceNode != null)
                {
                    // The type attribute is required, and a missing one throws here rather than
                    // returning false.
                    this.ComType = ComInvokingTypeEnumUtilities.ToComInvokingTypeFromString((momExtendInterfaceNode.Attributes["type"].Value));
                    XmlNodeList extendNodeList = momExtendInterfaceNode.SelectNodes("interfaceInfo");
                    foreach (XmlNode n in extendNodeList)
                    {
                        if (n.NodeType == XmlNodeType.Element)
                        {
                            // Only element children count. A missing name or value attribute
                            // throws, and because InterfaceInfos is a Hashtable a repeated name
                            // throws too. Entries are added on top of whatever the table already
                            // holds.
                            this.InterfaceInfos.Add((n.Attributes["name"].Value), (n.Attributes["value"].Value));
                        }
                    }
                    return true;
                }
            }
			return false;
		}

		public override XmlNode ToXmlNode(XmlDocument dom)
		{
			XmlNode node = base.ToXmlNode(dom);
			// A null base node means the base part could not be written, so nothing for this
			// variable is emitted.
			if (node == null)
			{
				return null;
			}
			XmlElement xmlCustom = dom.CreateElement("custom");
			// The paramList element is left out when there are no parameters, which Init reads
			// back as an empty list.
			if (_paramList.Count > 0)
			{
				XmlElement xmlParamList = dom.CreateElement("paramList");
				int iCount = _paramList.Count;
				for (int i = 0; i < iCount; i++)
				{
					Parameter param = _paramList.GetByIndex(i) as Parameter;
					if (param != null)
					{
						XmlNode paramNode = param.ToXmlNode(dom);
						if (paramNode != null)
						{
                            xmlParamList.AppendChild(paramNode);
						}
					}
				}
				xmlCustom.AppendChild(xmlParamList);
			}

            // Always written, since Init returns false when this element is absent.
            XmlElement xmlExtendInterface = dom.CreateElement("momExtendInterface");
            XmlAttribute attrType = dom.CreateAttribute("type");
            attrType.Value = ComInvokingTypeEnumUtilities.ToStringFromComInvokingType(this.ComType);
            xmlExtendInterface.Attributes.Append(attrType);
            // Keys and values are cast to string, so non-string entries put in through the setter
            // throw. Hashtable order is not fixed, so element order may differ from the loaded
            // file.
            foreach (object key in this.InterfaceInfos.Keys)
            {
                XmlElement xmlinterfaceInfo = dom.CreateElement("interfaceInfo");
                XmlAttribute attrName = dom.CreateAttribute("name");
                attrName.Value = (string)key;
                XmlAttribute attrValue = dom.CreateAttribute("value");
                attrValue.Value = (string)this.InterfaceInfos[key];
                xmlinterfaceInfo.Attributes.Append(attrName);
                xmlinterfaceInfo.Attributes.Append(attrValue);
                xmlExtendInterface.AppendChild(xmlinterfaceInfo);
            }
            xmlCustom.AppendChild(xmlExtendInterface);
			node.AppendChild(xmlCustom);
			return node;
		}
	}
}
