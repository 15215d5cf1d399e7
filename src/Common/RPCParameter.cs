/*
 * Wraps one parameter element of an interface description: the constructor reads index, optional
 * flag, direction and type name and, for in and inout parameters, converts the element text to
 * that type; ConstructureResponse writes a value back into a copy of the element.
 */
using System;
using System.Globalization;
using System.Xml;

namespace SelsaRo.AIF.MOM.Common
{
    /// <summary>
    /// 接口定义中的一个参数：&lt;parameter index name type direction optional&gt;值&lt;/parameter&gt;
    /// </summary>
    public class RPCParameter
    {
        private XmlElement paramElement;
        private int iIndex = 0;
        private bool bOptional = false;
        private string sDirection = "";
        private string sDataType = "";
        private object oValue = null;

        public RPCParameter(XmlElement paramElement)
        {
            this.paramElement = paramElement;
            this.sDirection = paramElement.GetAttribute("direction");
            this.sDataType = paramElement.GetAttribute("type");
            if (paramElement.HasAttribute("index"))
            {
                // A missing index stays 0; non-numeric text throws FormatException, not
                // SerializeException.
                this.iIndex = int.Parse(paramElement.GetAttribute("index"), CultureInfo.InvariantCulture);
            }
            if (paramElement.HasAttribute("optional"))
            {
                this.bOptional = bool.Parse(paramElement.GetAttribute("optional"));
            }
            string sDirectionLower = this.sDirection.ToLower();
            // Out and retval parameters skip conversion and keep a null Value.
            if (sDirectionLower == "in" || sDirectionLower == "inout")
            {
                // An unknown type name, or one outside the core library given without its
                // assembly, yields null, and the text is then kept as a string.
                Type type = Type.GetType(this.sDataType, false);
                try
                {
                    // E.g. System.Int32 with text "42" gives the int 42, while "4.2" fails and is
                    // rethrown as SerializeException naming the parameter.
                    this.oValue = type == null ? paramElement.InnerText
                        : Convert.ChangeType(paramElement.InnerText, type, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    throw new SerializeException(string.Format("参数{0}的值\"{1}\"不能转换为{2}.",
                        paramElement.GetAttribute("name"), paramElement.InnerText, this.sDataType), ex);
                }
            }
        }

        public int Index
        {
            get
            {
                return this.iIndex;
            }
        }

        public bool IsOptional
        {
            get
            {
                return this.bOptional;
            }
        }

        public string ParamDirection
        {
            get
            {
                return this.sDirection;
            }
        }

        public string ParamDataType
        {
            get
            {
                return this.sDataType;
            }
        }

        public object Value
        {
            get
            {
                return this.oValue;
            }
        }

        /// <summary>
        /// 以值为文本，写回参数元素
        /// </summary>
        public string ConstructureResponse(object oValue)
        {
            // A shallow clone keeps the name and attributes but not the old text, and the original
            // element is left unchanged.
            XmlElement responseElement = (XmlElement)this.paramElement.CloneNode(false);
            // The invariant culture writes a number such as 1.5 with a dot; a null value gives an
            // empty element.
            responseElement.InnerText = Convert.ToString(oValue, CultureInfo.InvariantCulture);
            return responseElement.OuterXml;
        }
    }

    /// <summary>
    /// 参数值不能转换为参数类型。
    /// </summary>
    public class SerializeException : Exception
    {
        public SerializeException(string sMessage, Exception innerException)
            : base(sMessage, innerException)
        {
        }
    }
}
