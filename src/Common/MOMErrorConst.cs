namespace SelsaRo.AIF.MOM.Common
{
    /// <summary>
    /// 协议返回给网关的错误标志。
    /// </summary>
    public class MOMErrorConst
    {
        /// <summary>
        /// 调用应用失败
        /// </summary>
        public const string MOM_CALLAPP_FALSE = "MOM_CALLAPP_FALSE";

        /// <summary>
        /// 消息传输失败
        /// </summary>
        public const string MOM_TRANS_FALSE = "MOM_TRANS_FALSE";
    }
}
