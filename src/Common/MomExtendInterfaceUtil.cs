using System;
using System.Collections;
using System.Reflection;

namespace SelsaRo.AIF.MOM.Common
{
    /// <summary>
    /// 用户接口辅助类: calls the public method that InterfaceInfos names in a .NET assembly.
    /// </summary>
    public class MomExtendInterfaceUtil : IMomExtendInterface
    {
        #region private members 

        /// <summary>
        /// 接口信息表
        /// </summary>
        private Hashtable _interfaceInfos = new Hashtable();
        /// <summary>
        /// 调用类型
        /// </summary>
        private ComInvokingType _comType = ComInvokingType.DotNet;

        #endregion 

        #region IMomExtendInterface 成员

        /// <summary>
        /// 接口信息表: "Assembly" (file path), "Class" (full name), "Method"
        /// </summary>
        public Hashtable InterfaceInfos
        {
            get { return _interfaceInfos; }
            set { _interfaceInfos = value; }
        }

        /// <summary>
        /// 调用类型
        /// </summary>
        public ComInvokingType ComType
        {
            get { return _comType; }
            set { _comType = value; }
        }

        /// <summary>
        /// Creates the class with its parameterless constructor and calls the method with args.
        /// </summary>
        /// <param name="args">参数, null for none</param>
        /// <returns>what the method returns</returns>
        public object Invoke(object[] args)
        {
            Assembly assembly = Assembly.LoadFrom((string)_interfaceInfos["Assembly"]);
            Type type = assembly.GetType((string)_interfaceInfos["Class"], true);
            object instance = Activator.CreateInstance(type);
            MethodInfo method = type.GetMethod((string)_interfaceInfos["Method"]);
            return method.Invoke(instance, args);
        }

        #endregion
    }
}
