/*
 * ConstructFromXml parses message text and keeps the inner XML of its msgBody element in the body
 * object; the static Instance field holds whichever message other code assigns to it.
 */
using System.Xml;

namespace SelsaRo.AIF.MOM.Common.MessageObjectModel
{
    /// <summary>
    /// MOM消息：&lt;momMessage&gt;&lt;msgBody&gt;消息体XML&lt;/msgBody&gt;&lt;/momMessage&gt;
    /// </summary>
    public class MOMMessage
    {
        /// <summary>
        /// 当前处理的消息
        /// </summary>
        public static MOMMessage Instance = null;

        private MOMMessageBody msgBody = new MOMMessageBody();

        public MOMMessageBody MsgBody
        {
            get
            {
                return this.msgBody;
            }
        }

        /// <summary>
        /// 从XML构造消息，不是消息时返回false
        /// </summary>
        public bool ConstructFromXml(string sXml)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(sXml);
                // The path is absolute, so any root other than momMessage returns false and leaves
                // the body as it was.
                XmlNode bodyNode = xmlDoc.SelectSingleNode("/momMessage/msgBody");
                if (bodyNode == null)
                {
                    return false;
                }
                // InnerXml keeps the markup as text, e.g. <msgBody><a>1</a></msgBody> gives
                // "<a>1</a>".
                this.msgBody.MessageBodyData = bodyNode.InnerXml;
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }
    }

    public class MOMMessageBody
    {
        /// <summary>
        /// 消息体XML
        /// </summary>
        public string MessageBodyData = "";
    }
}
