using System.Collections;

namespace SelsaRo.AIF.MOM.Common
{
    /// <summary>
    /// A call into an extension, named by its interface infos.
    /// </summary>
    public interface IMomExtendInterface
    {
        /// <summary>
        /// 接口信息表 (Assembly, Class, Method)
        /// </summary>
        Hashtable InterfaceInfos { get; set; }

        /// <summary>
        /// 调用类型
        /// </summary>
        ComInvokingType ComType { get; set; }

        /// <summary>
        /// 调用
        /// </summary>
        /// <param name="args">参数, null for none</param>
        /// <returns>what the extension method returns</returns>
        object Invoke(object[] args);
    }
}
