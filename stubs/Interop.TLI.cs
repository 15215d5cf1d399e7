// Stand-in for the COM type-library reader (Interop.TLI), which needs COM and a registered type
// library. It is not that library: it reads a .NET class library with reflection and answers, for
// its public classes, what a type library states: the members of each class, their parameters'
// flags and their COM variant types.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Interop.TLI
{
    public enum InvokeKinds
    {
        INVOKE_FUNC = 1,
        INVOKE_PROPERTYGET = 2,
        INVOKE_PROPERTYPUT = 4
    }

    [Flags]
    public enum ParamFlags
    {
        PARAMFLAG_NONE = 0,
        PARAMFLAG_FIN = 1,
        PARAMFLAG_FOUT = 2,
        PARAMFLAG_FOPT = 16
    }

    public class TLIApplication
    {
        public TypeLibInfo TypeLibInfoFromFile(string sFileName)
        {
            // Loads a .NET assembly through reflection, so a type library file such as a .tlb
            // fails to load here, whereas TLI reads type libraries.
            return new TypeLibInfo(Assembly.LoadFrom(sFileName));
        }
    }

    /// <summary>
    /// 类库：名称及其公共类。
    /// </summary>
    public class TypeLibInfo
    {
        private Assembly assembly;

        public TypeLibInfo(Assembly assembly)
        {
            this.assembly = assembly;
        }

        public string Name
        {
            get
            {
                return this.assembly.GetName().Name;
            }
        }

        public ArrayList TypeInfos
        {
            get
            {
                ArrayList typeInfos = new ArrayList();
                // Only public classes are listed, so interfaces, enums and structs never appear,
                // whereas TLI's TypeInfos lists every type in the library.
                foreach (Type type in this.assembly.GetExportedTypes())
                {
                    if (type.IsClass)
                    {
                        typeInfos.Add(new TypeInfo(type));
                    }
                }
                return typeInfos;
            }
        }
    }

    /// <summary>
    /// 类，或参数与返回值的类型(VT_BYREF 表示按引用传递)。
    /// </summary>
    public class TypeInfo
    {
        private Type type;

        public TypeInfo(Type type)
        {
            this.type = type;
        }

        public string Name
        {
            get
            {
                return this.ElementType.Name;
            }
        }

        public TypeLibInfo Parent
        {
            get
            {
                return new TypeLibInfo(this.ElementType.Assembly);
            }
        }

        public InterfaceInfo DefaultInterface
        {
            get
            {
                return new InterfaceInfo(this.type);
            }
        }

        public VarEnum VarType
        {
            get
            {
                VarEnum vt = VarOf(this.ElementType);
                return this.type.IsByRef ? (vt | VarEnum.VT_BYREF) : vt;
            }
        }

        private Type ElementType
        {
            get
            {
                return this.type.IsByRef ? this.type.GetElementType() : this.type;
            }
        }

        private static VarEnum VarOf(Type type)
        {
            if (type.IsArray)
            {
                return VarEnum.VT_ARRAY | VarOf(type.GetElementType());
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return VarEnum.VT_BOOL;
                case TypeCode.Byte: return VarEnum.VT_UI1;
                case TypeCode.SByte: return VarEnum.VT_I1;
                case TypeCode.Int16: return VarEnum.VT_I2;
                case TypeCode.UInt16: return VarEnum.VT_UI2;
                case TypeCode.Char: return VarEnum.VT_UI2;
                case TypeCode.Int32: return VarEnum.VT_I4;
                case TypeCode.UInt32: return VarEnum.VT_UI4;
                case TypeCode.Int64: return VarEnum.VT_I8;
                case TypeCode.UInt64: return VarEnum.VT_UI8;
                case TypeCode.Single: return VarEnum.VT_R4;
                case TypeCode.Double: return VarEnum.VT_R8;
                case TypeCode.Decimal: return VarEnum.VT_DECIMAL;
                case TypeCode.DateTime: return VarEnum.VT_DATE;
                case TypeCode.String: return VarEnum.VT_BSTR;
            }
            if (type == typeof(void))
            {
                return VarEnum.VT_VOID;
            }
            if (type == typeof(object))
            {
                return VarEnum.VT_VARIANT;
            }
            return type.IsValueType ? VarEnum.VT_RECORD : VarEnum.VT_DISPATCH;
        }
    }

    public class InterfaceInfo
    {
        private Type type;

        public InterfaceInfo(Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// 类自身的公共方法(INVOKE_FUNC)与属性访问器。
        /// </summary>
        public ArrayList Members
        {
            get
            {
                ArrayList members = new ArrayList();
                foreach (MethodInfo method in this.type.GetMethods(
                    BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    members.Add(new MemberInfo(method));
                }
                return members;
            }
        }
    }

    public class MemberInfo
    {
        private MethodInfo method;

        public MemberInfo(MethodInfo method)
        {
            this.method = method;
        }

        public string Name
        {
            get
            {
                string sName = this.method.Name;
                return this.method.IsSpecialName ? sName.Substring(sName.IndexOf('_') + 1) : sName;
            }
        }

        public InvokeKinds InvokeKind
        {
            get
            {
                if (!this.method.IsSpecialName)
                {
                    return InvokeKinds.INVOKE_FUNC;
                }
                return this.method.Name.StartsWith("set_") ? InvokeKinds.INVOKE_PROPERTYPUT : InvokeKinds.INVOKE_PROPERTYGET;
            }
        }

        public ArrayList Parameters
        {
            get
            {
                ArrayList parameters = new ArrayList();
                foreach (System.Reflection.ParameterInfo parameter in this.method.GetParameters())
                {
                    parameters.Add(new ParameterInfo(parameter));
                }
                return parameters;
            }
        }

        public TypeInfo ReturnType
        {
            get
            {
                return new TypeInfo(this.method.ReturnType);
            }
        }
    }

    public class ParameterInfo
    {
        private System.Reflection.ParameterInfo parameter;

        public ParameterInfo(System.Reflection.ParameterInfo parameter)
        {
            this.parameter = parameter;
        }

        public string Name
        {
            get
            {
                return this.parameter.Name;
            }
        }

        public bool Optional
        {
            get
            {
                return this.parameter.IsOptional;
            }
        }

        /// <summary>
        /// 按值为 FIN，ref 为 FIN|FOUT，out 为 FOUT，可选参数再加 FOPT。
        /// </summary>
        public ParamFlags Flags
        {
            get
            {
                ParamFlags flags = ParamFlags.PARAMFLAG_NONE;
                if (!this.parameter.IsOut)
                {
                    flags |= ParamFlags.PARAMFLAG_FIN;
                }
                if (this.parameter.ParameterType.IsByRef)
                {
                    flags |= ParamFlags.PARAMFLAG_FOUT;
                }
                if (this.parameter.IsOptional)
                {
                    flags |= ParamFlags.PARAMFLAG_FOPT;
                }
                return flags;
            }
        }

        public TypeInfo VarTypeInfo
        {
            get
            {
                return new TypeInfo(this.parameter.ParameterType);
            }
        }
    }
}
