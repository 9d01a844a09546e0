using System;
using System.Xml;

namespace SelsaRo.AIF.MOM.MOMMessageFilter.Example
{
    /// <summary>
    /// Loads a filter and a message from files and prints the filter's result.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            XmlDocument filterDom = new XmlDocument();
            filterDom.Load(args[0]);
            XmlDocument message = new XmlDocument();
            message.Load(args[1]);

            ConditionExpressionsFilter filter = new ConditionExpressionsFilter(message);
            if (!filter.Init(filterDom))
            {
                Console.WriteLine("The filter was not loaded.");
                return 1;
            }
            Console.WriteLine(filter.Evaluate());
            return 0;
        }
    }
}
