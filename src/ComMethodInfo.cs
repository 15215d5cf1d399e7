/*
 * Holds one method's name and type-library member so a list control can store the member while
 * ToString shows just the name.
 */
namespace SelsaRo.AIF.MOM.MOMProtocol
{
    /// <summary>
    /// 方法列表中的一项：方法名及其TLI成员信息。
    /// </summary>
    public class ComMethodInfo
    {
        public string MethodName = "";
        public Interop.TLI.MemberInfo MemberInfo = null;

        /// <summary>
        /// 方法列表显示方法名
        /// </summary>
        public override string ToString()
        {
            return this.MethodName;
        }
    }
}
