namespace SelsaRo.AIF.MOM.Common
{
    /// <summary>
    /// 调用类型
    /// </summary>
    public enum ComInvokingType
    {
        DotNet
    }

    /// <summary>
    /// 枚举类型转换辅助类
    /// </summary>
    public class ComInvokingTypeEnumUtilities
    {
        /// <summary>
        /// 字符串==>>ComInvokingType
        /// </summary>
        public static ComInvokingType ToComInvokingTypeFromString(string val)
        {
            // Matching ignores case, and unknown names fall back to DotNet.
            switch (val.ToLower())
            {
                case "dotnet":
                    return ComInvokingType.DotNet;
            }
            return ComInvokingType.DotNet;
        }

        /// <summary>
        /// ComInvokingType ==>> 字符串
        /// </summary>
        public static string ToStringFromComInvokingType(ComInvokingType val)
        {
            switch (val)
            {
                case ComInvokingType.DotNet:
                    return "dotnet";
                default:
                    return "dotnet";
            }
        }
    }
}
