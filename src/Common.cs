/*
 * Helpers shared by protocol code: one turns the runtime-parameter XML of a protocol into a
 * name-to-value table, another writes an element tree out as indented text, and a static field
 * holds a connection string that is empty until assigned.
 */
using System.Collections;
using System.Xml;
using SelsaRo.AIF.MOM.Common;

namespace SelsaRo.AIF.MOM.MOMProtocol
{
    /// <summary>
    /// 协议的公共方法。
    /// </summary>
    public class Common
    {
        /// <summary>
        /// 元数据库连接串
        /// </summary>
        public static string U8MetaDBConnectionString = "";

        /// <summary>
        /// 协议参数XML(momEndPointProtocol/runtimeParameters/param)转为 名称-值 表，不是XML时返回null
        /// </summary>
        public static Hashtable ToHashtableFromProtocolParamsXML(string sProtocolParams)
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                // Text that fails to parse, including an empty string, gives null rather than an
                // empty table.
                xmlDoc.LoadXml(sProtocolParams);
            }
            catch (XmlException)
            {
                return null;
            }
            Hashtable htable = new Hashtable();
            foreach (XmlElement param in xmlDoc.SelectNodes("/momEndPointProtocol/runtimeParameters/param"))
            {
                // A repeated name keeps the value of the last param.
                htable[param.GetAttribute("name")] = param.GetAttribute("value");
            }
            return htable;
        }

        /// <summary>
        /// 将节点按缩进格式追加到sXml，每个元素一行，子元素多缩进一级
        /// </summary>
        public static void FormatXmlString(XmlNode node, ref string sXml, string sIndent)
        {
            sXml += sIndent + "<" + node.Name;
            foreach (XmlAttribute attribute in node.Attributes)
            {
                sXml += " " + attribute.Name + "=\"" + XMLUtility.XmlFormat(attribute.Value) + "\"";
            }
            // Only element children count: once an element has any, its own text nodes are not
            // written, and comments are dropped.
            XmlNodeList children = node.SelectNodes("*");
            if (children.Count > 0)
            {
                sXml += ">\r\n";
                foreach (XmlNode child in children)
                {
                    FormatXmlString(child, ref sXml, sIndent + "  ");
                }
                sXml += sIndent + "</" + node.Name + ">\r\n";
            }
            else if (node.InnerText.Length > 0)
            {
                // E.g. a leaf <a x="1">b&c</a> is written after the indent as <a x="1">b&amp;c</a>
                // followed by CRLF.
                sXml += ">" + XMLUtility.XmlFormat(node.InnerText) + "</" + node.Name + ">\r\n";
            }
            else
            {
                sXml += " />\r\n";
            }
        }
    }
}
