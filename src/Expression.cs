/*
 * Pairs an optional set of variables with one expression script and runs the script through its
 * interpreter. Init reads the variables first and then the required expression-script element.
 * Evaluate compiles before every run. For an XPath script it rebuilds the text through
 * ExpressionRefactor, with GetVariableValue resolving variable ids from the current message, and
 * it keeps the original script untouched. It then passes the result and the shared CommonDatas to
 * the interpreter. ToXmlNode writes the same two parts back.
 */
using System.Xml;
using System.Xml.XPath;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// Exps 表达式
    /// </summary>
    public class Expression : SelsaRo.AIF.MOM.Common.IXMLNodeSerialization
    {
        #region private members 

        /// <summary>
        /// Shared with every variable created in Init, so all of them read the same message.
        /// </summary>
        private CommonDatas _commonDataObj;
        /// <summary>
        /// 变量定义
        /// </summary>
        private ExpVariables _variables;
        /// <summary>
        /// 表达式脚本
        /// </summary>
        private ExpScript _script;
        /// <summary>
        /// 编译后的脚本（变量已替换），原脚本保持不变
        /// </summary>
        private object _compiledScript;

        #endregion 

        #region constructor functions 
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commonDataObj">业务数据</param>
        public Expression(CommonDatas commonDataObj) 
        {
            _commonDataObj = commonDataObj;
        }

        #endregion

        #region public memebers 
        /// <summary>
        /// 业务数据
        /// </summary>
        public CommonDatas CommonDataObj
        {
            get { return _commonDataObj; }
        }

        /// <summary>
        /// 变量定义
        /// </summary>
        public ExpVariables Variables
        {
            get { return _variables; }
            set { _variables = value; }
        }

        /// <summary>
        /// 表达式脚本
        /// </summary>
        public ExpScript Script
        {
            get { return _script; }
            set { _script = value; }
        }

        #endregion 

        #region private functions 

        /// <summary>
        /// 编译（对编译表达式中相关变量时做一些预处理然后生成新的表达式字符串）
        /// </summary>
        /// <returns>是否正确</returns>
        private bool Compile()
        {
            // Starts from the original script, so without variables, or for a non-XPath script,
            // the interpreter receives it unchanged.
            _compiledScript = _script.Script;
            if (_variables != null && _variables.Count > 0)
            {
                if (_script.Script != null)
                {
                    if (_script.Script is XPath)
                    {
                        XPath xpath = _script.Script as XPath;
                        string sSrcExpress = xpath.Value;

                        // GetVariableValue is registered as the refactor's callback, so variable
                        // values are read from the message each time Compile runs.
                        ExpressionRefactor expRefactor = new ExpressionRefactor(sSrcExpress);
                        // 处理获取变量数值的回调
                        expRefactor.GetVariableValueHandle += new GetVariableValue(GetVariableValue);

                        // 创建新的表达字符串
                        string sNewExpress = expRefactor.Rebuild();

                        // 生成新表达式，原表达式保留变量引用
                        if (sNewExpress != null && sNewExpress.Length > 0)
                        {
                            // Only a non-empty rebuild replaces the script. The new XPath shares
                            // the original's namespace table, so prefixes in the rebuilt text
                            // resolve the same way.
                            XPath compiled = new XPath(sNewExpress);
                            compiled.NameSpaces = xpath.NameSpaces;
                            _compiledScript = compiled;
                        }
                    }
                    return true;
                }
                // Returns false only when variables exist but the script holds no script object;
                // Evaluate then returns false without calling the interpreter.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取变量Value
        /// </summary>
        /// <param name="sId">变量ID</param>
        /// <returns></returns>
        private string GetVariableValue(string sId)
        {
            // An unknown id, or one whose value is null, returns the id itself. For example, a
            // variable total whose XPath finds 42 yields "42", while an undefined total stays
            // "total".
            if (_variables.ContainsKey(sId))
            {
                object objVal = _variables[sId].Value;
                if (objVal == null)
                {
                    return sId;
                }
                return objVal.ToString();
            }
            return sId;
        }
        #endregion

        /// <summary>
        /// 执行解释
        /// </summary>
        /// <returns></returns>
        public object Evaluate()
        {
            if (_script == null)
            {
                return null;
            }
            if (_script.Interpreter == null)
            {
                return null;
            }
            // Compile runs on every call, so variable values reflect the message at evaluation
            // time.
            if (Compile())
            {
                return _script.Interpreter.Evaluate(_compiledScript, _commonDataObj);
            }
            // A failed compile returns boxed false, while a missing script or interpreter returns
            // null.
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
            // variables node
            XmlNode varsNode = node.SelectSingleNode("variables");
            // Variables are optional, but a variables element that fails to load aborts Init.
            if (varsNode != null)
            {
                _variables = new ExpVariables(_commonDataObj);
                if (!_variables.Init(varsNode))
                {
                    return false;
                }
            }
            // expression script node
            XmlNode scriptNode = node.SelectSingleNode("expression-script");
            if (scriptNode == null)
            {
                return false;
            }
            // A new script replaces any earlier one, and its Init result becomes the result of
            // this Init.
            _script = new ExpScript();
            return _script.Init(scriptNode);
        }

        /// <summary>
        /// 转换为XML节点
        /// </summary>
        /// <param name="dom">global dom</param>
        /// <returns>变量XmlNode</returns>
        public XmlNode ToXmlNode(XmlDocument dom)
        {
            if (_script == null)
            {
                return null;
            }
            XmlElement elem = dom.CreateElement("expression");
            XmlNode varsNode;
            if (_variables != null)
            {
                varsNode = _variables.ToXmlNode(dom);
                if (varsNode != null)
                {
                    elem.AppendChild(varsNode);
                }
            }
            // Without a serializable script the whole expression is dropped, even when the
            // variables were written.
            XmlNode scriptNode = _script.ToXmlNode(dom);
            if (scriptNode == null)
            {
                return null;
            }
            elem.AppendChild(scriptNode);
            return elem;
        }

        #endregion
    }
}
