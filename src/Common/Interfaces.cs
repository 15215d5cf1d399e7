/*
 * Declares what a protocol adapter offers: sending a message object or message text with an
 * argument, getting exception text, configuring or modifying protocol parameters, and an ESBSDL
 * text property with a CreateESBSDL flag.
 */
using SelsaRo.AIF.MOM.Common.MessageObjectModel;

namespace SelsaRo.AIF.MOM.Common
{
    /// <summary>
    /// 网关调用的协议适配器。
    /// </summary>
    public interface IMOMProtocol
    {
        string Send(MOMMessage msg, string sArg);

        string Send(string sMsg, string sArg);

        string GetException();
    }

    /// <summary>
    /// 协议参数的配置与修改。
    /// </summary>
    public interface IMOMProtocolConfig
    {
        string Configure();

        string Modify(string sProtocolParams);
    }

    /// <summary>
    /// 生成ESBSDL消息的协议。
    /// </summary>
    public interface IESBSDLMsgType
    {
        string ESBSDL { get; set; }

        bool CreateESBSDL { get; set; }
    }
}
