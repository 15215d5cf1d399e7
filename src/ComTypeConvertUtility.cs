/*
 * Maps a variant type from a type library to a managed type name, stripping the by-reference flag
 * and reporting it through sByRef; any type the switch does not return for throws
 * NotSupportedException.
 */
using System;
using System.Runtime.InteropServices;

namespace SelsaRo.AIF.MOM.MOMProtocol
{
    /// <summary>
    /// COM类型转为托管类型名。
    /// </summary>
    public class ComTypeConvertUtility
    {
        /// <summary>
        /// 返回COM类型对应的托管类型名，按引用传递时sByRef为"true"；不能转换时抛出异常
        /// </summary>
        public static string GetManagedParameter(string sTypeLibName, Interop.TLI.TypeInfo typeInfo, ref string sByRef)
        {
            VarEnum varType = typeInfo.VarType;
            // E.g. a by-ref VT_I4 loses the flag here and returns System.Int32 with sByRef set to
            // "true"; for by-value types sByRef keeps whatever the caller passed.
            if ((varType & VarEnum.VT_BYREF) == VarEnum.VT_BYREF)
            {
                sByRef = "true";
                varType &= ~VarEnum.VT_BYREF;
            }
            switch (varType)
            {
                case VarEnum.VT_I2: return "System.Int16";
                case VarEnum.VT_I4: return "System.Int32";
                case VarEnum.VT_R4: return "System.Single";
                case VarEnum.VT_R8: return "System.Double";
                case VarEnum.VT_DECIMAL: return "System.Decimal";
                case VarEnum.VT_BOOL: return "System.Boolean";
                case VarEnum.VT_BSTR: return "System.String";
                case VarEnum.VT_DATE: return "System.DateTime";
                case VarEnum.VT_UI1: return "System.Byte";
                case VarEnum.VT_VARIANT: return "System.Object";
                case VarEnum.VT_VOID: return "System.Void";
                case VarEnum.VT_DISPATCH:
                    // A dispatch type is named only when it belongs to the library named by
                    // sTypeLibName, e.g. Lib.Order; one from another library falls through to the
                    // throw.
                    if (typeInfo.Parent.Name == sTypeLibName)
                    {
                        return sTypeLibName + "." + typeInfo.Name;
                    }
                    break;
            }
            throw new NotSupportedException(string.Format("类型{0}不能转换为托管类型.", typeInfo.Name));
        }
    }
}
