using System.Xml;

namespace SelsaRo.AIF.MOM.MOMMessageFilter.Tests
{
    /// <summary>
    /// The .NET extension that the custom filters in the tests name.
    /// </summary>
    public class Extension
    {
        /// <summary>
        /// Custom variable: the const prefix and twice the message's quantity.
        /// </summary>
        public string Code(string prefix, int qty)
        {
            return prefix + (qty * 2);
        }

        /// <summary>
        /// Custom interpreter: whether the message's root element is named by the script.
        /// </summary>
        public bool Evaluate(object message, string script)
        {
            return ((XmlDocument)message).DocumentElement.Name == script;
        }
    }
}
