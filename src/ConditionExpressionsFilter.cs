/*
 * Serves as the top-level entry point of the filter: it owns one Expression, loads it from a
 * configuration element, writes it back and evaluates it against a message. The CommonDatas chosen
 * at construction is handed to the Expression that Init creates, so every variable in that
 * expression reads the same message. Evaluate forwards to the expression and yields null when
 * nothing has been loaded.
 */
using System.Xml;
using System.Xml.XPath;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// MOM条件表达式过滤器主类
    /// </summary>
    public class ConditionExpressionsFilter : SelsaRo.AIF.MOM.Common.IXMLNodeSerialization
    {
        #region private members 
        /// <summary>
        /// 表达式
        /// </summary>
        private Expression _expression;
        /// <summary>
        /// 业务数据对象
        /// </summary>
        private CommonDatas _commonDataObj;

        #endregion 

        #region constructor functions 

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commonDataObj">处理业务数据</param>
        public ConditionExpressionsFilter(CommonDatas commonDataObj)
        {
            _commonDataObj = commonDataObj;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msgObj">消息对象（XmlDocument）</param>
        public ConditionExpressionsFilter(XmlDocument msgObj)
        {
            // Wraps the document; a null document gives a CommonDatas with no navigator, so XPath
            // evaluation later yields false.
            _commonDataObj = new CommonDatas(msgObj);
        }
        #endregion

        #region public members 
        /// <summary>
        /// 表达式
        /// </summary>
        public Expression Expression
        {
            get
            {
                return _expression;
            }
        }
        #endregion 

        #region public functions 

        /// <summary>
        /// 执行解释
        /// </summary>
        /// <returns></returns>
        public object Evaluate()
        {
            if (_expression != null)
            {
                // Returns whatever the expression returns: the interpreter's result, boxed false
                // when compiling fails, or null when no script or interpreter is set.
                return _expression.Evaluate();
            }
            return null;
        }
        #region IXMLNodeSerialization 成员
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="expr">表达式</param>
        public ConditionExpressionsFilter(Expression expr)
        {
            _expression = expr;
            // The filter reuses the expression's data object, so a null expr throws here.
            _commonDataObj = expr.CommonDataObj;
        }

        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <returns></returns>
        public bool Init(XmlNode node)
        {
            // A whole document is accepted and replaced by its root element, so callers may pass
            // either the document or its root.
            if ( node.NodeType == XmlNodeType.Document)
            {
                node = ((XmlDocument)node).DocumentElement;
            }
            // Only the first direct child named expression is read. A root without one makes Init
            // return false and leaves any earlier expression in place.
            XmlNode varNode = node.SelectSingleNode("expression");
            if (varNode != null)
            {
                _expression = new Expression(_commonDataObj);
                return _expression.Init(varNode);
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
            // The root element is always written, even with no expression, and such output would
            // make Init return false when read back.
            XmlElement elem = dom.CreateElement("conditionExpressionFilter");
            if (_expression != null)
            {
                XmlNode expNode = _expression.ToXmlNode(dom);
                if (expNode != null)
                {
                    elem.AppendChild(expNode);
                }
            }
            return elem;
        }

        #endregion
        #endregion


    }
}
