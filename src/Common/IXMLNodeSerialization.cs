using System.Xml;

namespace SelsaRo.AIF.MOM.Common
{
    /// <summary>
    /// Loads an object from its XML node and writes it back as one.
    /// </summary>
    public interface IXMLNodeSerialization
    {
        /// <summary>
        /// 初始化函数
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <returns>whether the node was loaded</returns>
        bool Init(XmlNode node);

        /// <summary>
        /// 转换为XML节点
        /// </summary>
        /// <param name="dom">global dom</param>
        /// <returns>XmlNode</returns>
        XmlNode ToXmlNode(XmlDocument dom);
    }
}
