/*
 * Holds an expression's variables keyed by id and builds them from a variables element. Init reads
 * each variable child, picks the subclass from its source attribute, lets that subclass parse
 * itself and stores it under its id. Expression later looks values up by id through ContainsKey
 * and the indexer while compiling. ToXmlNode writes every stored variable back, skipping any that
 * serialize to null.
 */
using System;
using System.Xml;
using System.Collections;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// 变量定义
    /// </summary>
    public class ExpVariables : SelsaRo.AIF.MOM.Common.IXMLNodeSerialization
    {
        #region private members

        /// <summary>
        /// 业务数据
        /// </summary>
        private CommonDatas _commonDataObj;
        /// <summary>
        /// 变量集合
        /// </summary>
        private System.Collections.Hashtable _variables = new System.Collections.Hashtable();

        #endregion

        #region constructor functions 

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commonDataObj">业务数据</param>
        public ExpVariables(CommonDatas commonDataObj) 
        {
            _commonDataObj = commonDataObj;
        }

        #endregion 

        #region public members 
        /// <summary>
        /// Exposes the live table, so replacing it swaps the whole set. Entries must be ExpVariable
        /// instances for the indexer to return them.
        /// </summary>
        public Hashtable Variables
        {
            get { return _variables; }
            set { _variables = value; }
        }
        

        /// <summary>
        /// 索引器
        /// </summary>
        /// <remarks>根据变量ID读取元素</remarks>
        public ExpVariable this[string sId]
        {
            get
            {
                // A missing id returns null instead of throwing.
                if (_variables.Count > 0  && _variables.ContainsKey(sId))
                {
                    return _variables[sId] as ExpVariable;
                }
                return null;
            }
        }

        /// <summary>
        /// 变量是否存在
        /// </summary>
        /// <param name="sId">变量ID</param>
        /// <returns>是/否</returns>
        public bool ContainsKey(string sId)
        {
            return _variables.Count > 0 && _variables.ContainsKey(sId);
        }

        /// <summary>
        /// 增加变量
        /// </summary>
        /// <param name="var"></param>
        /// <returns></returns>
        public bool Add( ExpVariable var)
        {
            // A duplicate id is refused with a false result, and the first variable stays.
            if (_variables.Count > 0 && _variables.ContainsKey(var.ID))
            {
                return false;
            }
            _variables.Add(var.ID, var);
            return true;
        }

        /// <summary>
        /// 变量数目
        /// </summary>
        public int Count
        {
            get {return _variables.Count;}
        }

        #endregion 

        #region IXMLNodeSerialization 成员

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="node">变量XmlNode</param>
        /// <returns></returns>
        public bool Init(XmlNode node)
        {
            XmlNodeList nodeList = node.SelectNodes("variable");
            if (nodeList != null)
            {
                foreach (XmlNode varNode in nodeList)
                {
                    ExpVariable expVar = null;
                    // The source attribute is required on every variable element, and its text
                    // chooses the subclass; for example, environment creates an
                    // EnvironmentVariable.
                    EnumSourceType source = EnumUtil.ToEnumSourceTypeFromString(varNode.Attributes["source"].Value);
                    switch (source)
                    {
                        case EnumSourceType.MsgPart:
                            expVar = new MsgPartVariable(_commonDataObj);
                            break;
                        case EnumSourceType.Environment:
                            expVar = new EnvironmentVariable(_commonDataObj);
                            break;
                        case EnumSourceType.Custom:
                            expVar = new CustomVariable(_commonDataObj);
                            break;
                        default:
                            return false;
                    }
                    // The variable is stored whatever its Init returns, with the id and fields it
                    // managed to read.
                    expVar.Init(varNode);

                    // Unlike Add, a repeated id here makes Hashtable.Add throw an
                    // ArgumentException instead of returning false.
                    _variables.Add(expVar.ID, expVar);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 转换为XML节点
        /// </summary>
        /// <param name="dom">global dom</param>
        /// <returns>变量XmlNode</returns>
        public XmlNode ToXmlNode(XmlDocument dom)
        {
            XmlElement elem = dom.CreateElement("variables");

            // Hashtable key order is not defined, so the written order may differ from the input
            // order.
            foreach (string sId in _variables.Keys)
            {
                ExpVariable expVar = _variables[sId] as ExpVariable;
                if ( expVar != null )
                {
                    XmlNode varNode = expVar.ToXmlNode(dom);
                    if (varNode != null)
                    {
                        elem.AppendChild(varNode);
                    }
                }
            }
            return elem;
        }

        #endregion
    }
}
