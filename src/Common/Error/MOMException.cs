/*
 * Builds error text as an MOMException element whose type and state attributes are the enum names
 * and whose message child holds the escaped text, e.g. "a<b" becomes a&lt;b.
 */
namespace SelsaRo.AIF.MOM.Common.Error
{
    public enum ExceptionType
    {
        MOMProtocolAdpater
    }

    public enum ProcState
    {
        NotProcess
    }

    public class MOMException
    {
        /// <summary>
        /// 构造异常XML
        /// </summary>
        public static string ConstructException(ExceptionType type, ProcState state, string sMessage)
        {
            return "<MOMException type=\"" + type.ToString() + "\" state=\"" + state.ToString() + "\"><message>"
                + XMLUtility.XmlFormat(sMessage) + "</message></MOMException>";
        }
    }
}
