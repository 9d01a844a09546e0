/*
 * Tests the condition-expression filter end to end. Each test builds filter XML, usually through
 * Filter, and loads it with a message document. It then checks the object that Evaluate returns.
 * Reload writes a loaded filter out with ToXmlNode and loads that node into a new filter, so the
 * saved form must give the same result. Custom filters point at the Extension class in this test
 * assembly through CustomInfos.
 */
using System;
using System.Xml;
using Xunit;

namespace SelsaRo.AIF.MOM.MOMMessageFilter.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// The asserts below follow from these values: id 7, region EU, code A-6, two item elements
        /// and a qty of 3.
        /// </summary>
        private const string Order = "<order id='7' region='EU' code='A-6'><item/><item/><qty>3</qty></order>";

        /// <summary>
        /// The {0} slot takes the Method interfaceInfo. Assembly is the running test assembly's own
        /// path, so the extension loads from the binary under test.
        /// </summary>
        private static readonly string CustomInfos =
            "<momExtendInterface type='dotnet'>"
            + "<interfaceInfo name='Assembly' value='" + typeof(Extension).Assembly.Location + "'/>"
            + "<interfaceInfo name='Class' value='" + typeof(Extension).FullName + "'/>{0}</momExtendInterface>";

        private static readonly string CustomVariableFilter = Filter(
            "<variable id='code' source='custom'><custom><paramList>"
            + "<param name='prefix' index='1' type='string' source='const'>A-</param>"
            + "<param name='qty' index='2' type='int' source='message-part'><xpath value='/order/qty'/></param>"
            + "</paramList>" + string.Format(CustomInfos, "<interfaceInfo name='Method' value='Code'/>") + "</custom></variable>",
            "/order[@code='$code$']");

        /// <summary>
        /// The script text "order" is compared by the extension against the message's root element
        /// name. The {0} slot is filled with an empty string, so no Method entry is added.
        /// </summary>
        private static readonly string CustomInterpreterFilter =
            "<conditionExpressionFilter><expression><expression-script><script>order</script>"
            + "<interpreter type='custom'>" + string.Format(CustomInfos, "") + "</interpreter>"
            + "</expression-script></expression></conditionExpressionFilter>";

        /// <summary>
        /// The xpath sits in a double-quoted attribute, so it can hold single quotes. A raw &lt; or
        /// &amp; in it would still break the XML, which is why a caller passes &amp;gt;.
        /// </summary>
        private static string Filter(string variables, string xpath)
        {
            return "<conditionExpressionFilter><expression><variables>" + variables + "</variables>"
                + "<expression-script><script><xpath value=\"" + xpath + "\"/></script><interpreter type='xpath'/>"
                + "</expression-script></expression></conditionExpressionFilter>";
        }

        private static XmlDocument Xml(string text)
        {
            XmlDocument dom = new XmlDocument();
            dom.LoadXml(text);
            return dom;
        }

        /// <summary>
        /// Asserting Init first makes a filter that fails to load fail the test, instead of showing
        /// up as a false result.
        /// </summary>
        private static object Evaluate(string filterXml, string messageXml)
        {
            ConditionExpressionsFilter filter = new ConditionExpressionsFilter(Xml(messageXml));
            Assert.True(filter.Init(Xml(filterXml)));
            return filter.Evaluate();
        }

        private static object Reload(ConditionExpressionsFilter saved, string messageXml)
        {
            ConditionExpressionsFilter filter = new ConditionExpressionsFilter(Xml(messageXml));
            Assert.True(filter.Init(saved.ToXmlNode(new XmlDocument())));
            return filter.Evaluate();
        }

        [Fact]
        public void XPathConditionMatchesTheMessage()
        {
            Assert.Equal(true, Evaluate(Filter("", "/order[@id='7']"), Order));
            Assert.Equal(false, Evaluate(Filter("", "/order[@id='8']"), Order));
            // Order has two item elements, so count(//item) > 2 is false.
            Assert.Equal(false, Evaluate(Filter("", "count(//item) &gt; 2"), Order));
            // The Replace opens the self-closing xpath element and adds a namespaces child that
            // binds prefix a to urn:o. /a:order then matches the default-namespaced message.
            string prefixed = Filter("", "/a:order").Replace("\"/>", "\"><namespaces><ns prefix='a' value='urn:o'/></namespaces></xpath>");
            Assert.Equal(true, Evaluate(prefixed, "<order xmlns='urn:o'/>"));
        }

        [Fact]
        public void MessagePartVariableIsSubstituted()
        {
            string filter = Filter("<variable id='id' source='message-part'><message-part><xpath value='/order/@id'/></message-part></variable>",
                "//*[@id='$id$' and @region='EU']");
            Assert.Equal(true, Evaluate(filter, Order));
            XmlDocument message = Xml(Order);
            ConditionExpressionsFilter again = new ConditionExpressionsFilter(message);
            Assert.True(again.Init(Xml(filter)));
            again.Evaluate();
            message.DocumentElement.SetAttribute("id", "8");
            Assert.Equal(true, again.Evaluate());
            Assert.Contains("$id$", again.ToXmlNode(new XmlDocument()).OuterXml);
        }

        [Fact]
        public void CustomVariableCallsTheExtensionWithItsParameters()
        {
            Assert.Equal(true, Evaluate(CustomVariableFilter, Order));
            // A qty of 4 gives A-8, which no longer equals the message's A-6.
            Assert.Equal(false, Evaluate(CustomVariableFilter, Order.Replace(">3<", ">4<")));
            // With indexes 9 and 10 the result is still true, so the parameters still reach Code
            // as prefix, then qty.
            Assert.Equal(true, Evaluate(CustomVariableFilter.Replace("index='1'", "index='9'").Replace("index='2'", "index='10'"), Order));
            // &amp; makes the prefix "A&" and the code "A&6". This checks that a value with & is
            // substituted and still matches.
            Assert.Equal(true, Evaluate(CustomVariableFilter.Replace(">A-<", ">A&amp;<"), Order.Replace("A-6", "A&amp;6")));
        }

        [Fact]
        public void CustomInterpreterCallsTheExtension()
        {
            Assert.Equal(true, Evaluate(CustomInterpreterFilter, Order));
            // The root element invoice differs from the script "order".
            Assert.Equal(false, Evaluate(CustomInterpreterFilter, "<invoice/>"));
        }

        [Fact]
        public void EnvironmentVariableKeepsItsValue()
        {
            // The environment variable carries the constant EU, and the saved filter keeps it as
            // element text.
            string filterXml = Filter("<variable id='region' source='environment'><environment>EU</environment></variable>",
                "/order[@region='$region$']");
            Assert.Equal(true, Evaluate(filterXml, "<order region='EU'/>"));
            Assert.Equal(false, Evaluate(filterXml, "<order region='US'/>"));
            ConditionExpressionsFilter filter = new ConditionExpressionsFilter(Xml(Order));
            filter.Init(Xml(filterXml));
            Assert.Contains("<environment>EU</environment>", filter.ToXmlNode(new XmlDocument()).OuterXml);
        }

        [Fact]
        public void SavedFilterLoadsBackWithTheSameResult()
        {
            foreach (string filterXml in new string[] { CustomVariableFilter, CustomInterpreterFilter })
            {
                ConditionExpressionsFilter filter = new ConditionExpressionsFilter(Xml(Order));
                Assert.True(filter.Init(Xml(filterXml)));
                Assert.Equal(true, Reload(filter, Order));
            }
            ConditionExpressionsFilter marked = new ConditionExpressionsFilter(Xml(Order));
            Assert.True(marked.Init(Xml(CustomInterpreterFilter.Replace(">order<", "><a>x &amp; y</a><"))));
            Assert.Contains("<script><a>x &amp; y</a></script>", marked.ToXmlNode(new XmlDocument()).OuterXml);

            // This filter is built in code without Init. It gives false against <x/>, and true
            // after reloading against the namespaced order, so the namespace added by AddNameSpace
            // is saved.
            Expression expression = new Expression(new CommonDatas(Xml("<x/>")));
            XPath xpath = new XPath("/a:order");
            xpath.AddNameSpace("a", "urn:o");
            expression.Script = new ExpScript();
            expression.Script.Script = xpath;
            ConditionExpressionsFilter built = new ConditionExpressionsFilter(expression);
            Assert.Equal(false, built.Evaluate());
            Assert.Equal(true, Reload(built, "<order xmlns='urn:o'/>"));
        }

        [Fact]
        public void XPathIsValidAgainstASample()
        {
            XmlDocument sample = Xml(Order);
            XPath prefixed = new XPath("//a:item");
            Assert.True(new XPath("count(//item) > 1").IsValid(sample));
            Assert.False(new XPath("//item[").IsValid(sample));
            // The unbound prefix a makes the expression invalid until AddNameSpace binds it.
            Assert.False(prefixed.IsValid(sample));
            prefixed.AddNameSpace("a", "urn:o");
            Assert.True(prefixed.IsValid(sample));
        }

        [Theory]
        [InlineData(typeof(string), "string")]
        [InlineData(typeof(short), "short")]
        [InlineData(typeof(int), "int")]
        [InlineData(typeof(long), "long")]
        [InlineData(typeof(double), "double")]
        [InlineData(typeof(decimal), "decimal")]
        [InlineData(typeof(DateTime), "datetime")]
        [InlineData(typeof(bool), null)]
        public void ConvertDataTypeGivesTheXmlTypeName(Type type, string expected)
        {
            // bool has no XML type name, so null is expected.
            Assert.Equal(expected, new Parameter(null).ConvertDataType(type));
        }

        [Theory]
        [InlineData("<conditionExpressionFilter/>")]
        [InlineData("<conditionExpressionFilter><expression/></conditionExpressionFilter>")]
        [InlineData("<conditionExpressionFilter><expression><expression-script><script/><interpreter type='xpath'/></expression-script></expression></conditionExpressionFilter>")]
        [InlineData("<conditionExpressionFilter><expression><expression-script><script/><interpreter type='custom'/></expression-script></expression></conditionExpressionFilter>")]
        public void InitFailsWithoutARequiredPart(string filterXml)
        {
            // The cases lack, in turn: the expression, the expression-script, a usable xpath
            // script, and the custom interpreter's extension infos.
            Assert.False(new ConditionExpressionsFilter(Xml(Order)).Init(Xml(filterXml)));
        }

        [Fact]
        public void UnusableConditionIsFalse()
        {
            // An empty xpath yields false rather than an exception.
            Assert.Equal(false, Evaluate(Filter("", ""), Order));
            // Here the message is given as a string, and the test expects false even though the
            // root is order.
            ConditionExpressionsFilter filter = new ConditionExpressionsFilter(new CommonDatas("<order/>"));
            Assert.True(filter.Init(Xml(Filter("", "/order"))));
            Assert.Equal(false, filter.Evaluate());
        }

        [Theory]
        [InlineData("$a$=$b$", "A=B")]
        [InlineData("x$ y$a$", "x$ y$a$")]
        public void VariableReferencesAreReplaced(string expression, string expected)
        {
            ExpressionRefactor refactor = new ExpressionRefactor(expression);
            refactor.GetVariableValueHandle = delegate(string sId) { return sId.ToUpper(); };
            Assert.Equal(expected, refactor.Rebuild());
        }
    }
}
