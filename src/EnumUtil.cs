/*
 * Converts between the configuration's lowercase type keywords and the filter's enums, in both
 * directions, for value types, variable sources, interpreter kinds and parameter sources. Parsing
 * lowercases its input, so keywords match regardless of case, and an unknown keyword falls back to
 * a default instead of failing; the reverse mappings use the same defaults. A round trip therefore
 * normalizes text: "DateTime" becomes OP_Datetime and is written back as "datetime", while an
 * unknown "float" is read as OP_String and written as "string".
 */
using System;

namespace SelsaRo.AIF.MOM.MOMMessageFilter
{
    /// <summary>
    /// 枚举类型转换辅助类
    /// </summary>
    public class EnumUtil
    {
        /// <summary>
        /// 字符串==>>EnumValueType
        /// </summary>
        public static EnumValueType ToEnumValueTypeFromString(string val)
        {
            // A null input throws on ToLower; every other string maps to some value.
            switch (val.ToLower())
            {
                case "string":
                    return EnumValueType.OP_String;
                case "short":
                    return EnumValueType.OP_Short;
                case "int":
                    return EnumValueType.OP_Int;
                case "long":
                    return EnumValueType.OP_Long;
                case "double":
                    return EnumValueType.OP_Double;
                case "decimal":
                    return EnumValueType.OP_Decimal;
                case "datetime":
                    return EnumValueType.OP_Datetime;
                // Unrecognized names such as "float" are read as strings instead of being
                // rejected.
                default:
                    return EnumValueType.OP_String;
            }
        }

        /// <summary>
        /// EnumValueType ==>> 字符串
        /// </summary>
        public static string ToStringFromEnumValueType(EnumValueType val)
        {
            switch (val)
            {
                case EnumValueType.OP_String:
                    return "string";
                case EnumValueType.OP_Short:
                    return "short";
                case EnumValueType.OP_Int:
                    return "int";
                case EnumValueType.OP_Long:
                    return "long";
                case EnumValueType.OP_Double:
                    return "double";
                case EnumValueType.OP_Decimal:
                    return "decimal";
                case EnumValueType.OP_Datetime:
                    return "datetime";
                default:
                    return "string";
            }
        }

        /// <summary>
        /// 字符串==>>EnumSourceType
        /// </summary>
        public static EnumSourceType ToEnumSourceTypeFromString(string val)
        {
            switch (val.ToLower())
            {
                case "message-part":
                    return EnumSourceType.MsgPart;
                case "environment":
                    return EnumSourceType.Environment;
                case "custom":
                    return EnumSourceType.Custom;
            }
            // Unknown sources fall back to message-part, so a misspelt source still produces a
            // MsgPartVariable.
            return EnumSourceType.MsgPart;
        }

        /// <summary>
        /// EnumSourceType ==>> 字符串
        /// </summary>
        public static string ToStringFromEnumSourceType(EnumSourceType val)
        {
            switch (val)
            {
                case EnumSourceType.MsgPart:
                    return "message-part";
                case EnumSourceType.Environment:
                    return "environment";
                case EnumSourceType.Custom:
                    return "custom";
                default:
                    return "message-part";
            }
        }

        /// <summary>
        /// 字符串==>>EnumInterpreterType
        /// </summary>
        public static EnumInterpreterType ToEnumInterpreterTypeFromString(string val)
        {
            switch (val.ToLower())
            {
                case "xpath":
                    return EnumInterpreterType.XPath;
                case "custom":
                    return EnumInterpreterType.Custom;
            }
            // Unknown interpreter names are read as XPath.
            return EnumInterpreterType.XPath;
        }

        /// <summary>
        /// EnumInterpreterType ==>> 字符串
        /// </summary>
        public static string ToStringFromEnumInterpreterType(EnumInterpreterType val)
        {
            switch (val)
            {
                case EnumInterpreterType.XPath:
                    return "xpath";
                case EnumInterpreterType.Custom:
                    return "custom";
                default:
                    return "xpath";
            }
        }

        /// <summary>
        /// 字符串==>>EnumParamSourceType
        /// </summary>
        public static EnumParamSourceType ToEnumParamSourceTypeFromString(string val)
        {
            switch (val.ToLower())
            {
                case "message-part":
                    return EnumParamSourceType.MsgPart;
                case "const":
                    return EnumParamSourceType.Const;
            }
            // Unknown parameter sources become constants, so the parameter reads its own text
            // instead of the message.
            return EnumParamSourceType.Const;
        }

        /// <summary>
        /// EnumParamSourceType ==>> 字符串
        /// </summary>
        public static string ToStringFromEnumParamSourceType(EnumParamSourceType val)
        {
            switch (val)
            {
                case EnumParamSourceType.MsgPart:
                    return "message-part";
                case EnumParamSourceType.Const:
                    return "const";
                default:
                    return "const";
            }
        }
    }
}
