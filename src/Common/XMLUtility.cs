namespace SelsaRo.AIF.MOM.Common
{
    public class XMLUtility
    {
        /// <summary>
        /// 转义 &amp; &lt; &gt; &quot; 与 &apos;
        /// </summary>
        public static string XmlFormat(string sText)
        {
            return System.Security.SecurityElement.Escape(sText);
        }
    }
}
