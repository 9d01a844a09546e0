/*
 * Decides a filter result by evaluating an XPath script against the message in CommonDatas and
 * reducing it to a bool. The script is compiled with its namespaces through CommonDatas, and the
 * result kind is then mapped. A node set is true when it is non-empty, a boolean result is
 * returned as is and an error is false. Number and string results are always true.
 */
using System;
using System.Xml.XPath;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// XPath解释器
    /// </summary>
    public class XPathInterpreter : ExpInterpreter
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public XPathInterpreter()
        {
            Type = EnumInterpreterType.XPath;
        }


        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="sExpScript">表达式脚本</param>
        /// <param name="commonDataObj">业务数据</param>
        /// <returns></returns>
        public override object Evaluate(object sExpScript, CommonDatas commonDataObj)
        {
            // Anything other than an XPath script, or a message without a navigator, gives false.
            if (commonDataObj != null && commonDataObj.XPathNav != null && sExpScript != null && sExpScript is XPath)
            {
                XPath xpath = sExpScript as XPath;
                if ( xpath != null && xpath.Value != null && xpath.Value.Trim().Length > 0 )
                {
                    XPathExpression exp = commonDataObj.GetXPathExpression(xpath);
                    if (exp != null )
                    {
                        switch (exp.ReturnType)
                        {
                            case XPathResultType.NodeSet:
                                XPathNodeIterator xpathIterator = commonDataObj.XPathNav.Select(exp);
                                // True when at least one node matches; for example,
                                // //order[@status='new'] over a message with one such order gives
                                // true.
                                if (xpathIterator != null && xpathIterator.Count > 0)
                                {
                                    return true;
                                }
                                return false;
                            case XPathResultType.Error:
                                return false;
                            case XPathResultType.Boolean:                              
                                return (bool)commonDataObj.XPathNav.Evaluate(exp);
                            default:
                                // Number and string results count as matches whatever their value,
                                // so count(//x) returning 0 still yields true.
                                return true;
                        }
                    }
                }
                
            }
            return false;
        }
    }
}
