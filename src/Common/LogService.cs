/*
 * Decides once, in the constructor, whether debug logging is on and where its file is; WriteDebug
 * then appends a timestamped line to that file or does nothing.
 */
using System;
using System.IO;
using System.Xml;

namespace SelsaRo.AIF.MOM.Common
{
    /// <summary>
    /// 按配置文件中的 &lt;log debug="true" folder="Log" /&gt; 写调试日志，
    /// 日志文件为配置文件目录下 folder 中的 appID.log。
    /// </summary>
    public class LogService
    {
        private string sLogFile = null;

        public LogService(string sCfgPath, string sAppID)
        {
            // Any failure here, such as a missing or malformed config, leaves sLogFile null, so
            // logging stays off without an error.
            try
            {
                XmlDocument cfgDom = new XmlDocument();
                cfgDom.Load(sCfgPath);
                XmlElement logElement = cfgDom.DocumentElement.SelectSingleNode("log") as XmlElement;
                if (logElement != null && logElement.GetAttribute("debug") == "true")
                {
                    // The folder is taken relative to the config file's directory; an empty folder
                    // attribute puts the log beside the config file.
                    string sLogDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sCfgPath)), logElement.GetAttribute("folder"));
                    Directory.CreateDirectory(sLogDir);
                    this.sLogFile = Path.Combine(sLogDir, sAppID + ".log");
                }
            }
            catch
            {
            }
        }

        public void WriteDebug(string sMessage)
        {
            if (this.sLogFile == null)
            {
                return;
            }
            try
            {
                File.AppendAllText(this.sLogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + sMessage + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
