/*
 * Lazily creates process-wide shared objects for the protocol and guards their creation with one
 * lock. These are the configuration XML loaded from a fixed file under the MOM install directory,
 * a log service bound to that same file and application id, and a path formatter built from the
 * configuration's macro-variants node. The path formatter depends on ConfigDOM, so it stays null
 * while the file cannot be loaded.
 */
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;



using SelsaRo.AIF.MOM.Common;
using SelsaRo.AIF.MOM.Common.Error;


namespace SelsaRo.AIF.MOM.MOMProtocol
{
    /// <summary>
    /// COMForOldAPI 的公共配置与日志。
    /// </summary>
    public class COMForOldAPICommon
    {
        private static object commonLock = new object();

        /// <summary>
        /// Built once from the install directory, so the file location is fixed for the life of the
        /// process.
        /// </summary>
        private static readonly string __sCfgPath =
            RegistryHelper.MOMInstallDir + "\\UFMOMCF\\MOMTrans\\MOMStandardProtocols\\MOMStandardProtocols.xml";

        private static string __sAppID = "MSCOMProtocol";
        private static XmlDocument __cfgDom = null;
        private static LogService __log = null;
        private static FilePathFormatter _filePathFormatter = null;

        public COMForOldAPICommon()
        {
        }

        #region
        // 设置DbConnectionString
        public static string U8MetaDBConnectionString
        {
            set
            {
                Common.U8MetaDBConnectionString = value;
            }
        }

        #endregion

        #region
        public static XmlDocument ConfigDOM
        {
            get
            {
                // The null test is not repeated inside the lock, so concurrent first callers may
                // each load the file; whichever stores last is kept.
                if (__cfgDom == null)
                {
                    lock (commonLock)
                    {
                        // 加载成功才保存：其他线程不会取到未加载的文档，文件缺失或无效时返回null，下次再加载
                        try
                        {
                            XmlDocument cfgDom = new System.Xml.XmlDocument();
                            cfgDom.Load(__sCfgPath);
                            __cfgDom = cfgDom;
                        }
                        catch { }
                    }
                }
                return __cfgDom;
            }
        }

        public static LogService Log
        {
            get
            {
                if (__log == null)
                {
                    lock (commonLock)
                    {
                        // Created inside the lock without a second null test, so two first callers
                        // can each construct a LogService.
                        __log = new LogService(__sCfgPath, __sAppID);
                    }
                }
                return __log;
            }
        }

        /// <summary>
        /// 获取文件路径格式化器
        /// </summary>
        public static FilePathFormatter FilePathFormatter
        {
            get
            {
                if (_filePathFormatter == null)
                {
                    lock (commonLock)
                    {
                        // If the configuration cannot be loaded, the formatter stays null and
                        // creation is retried on the next access.
                        if (ConfigDOM != null)
                        {
                            // The relative XPath selects a macro-variants child of the root
                            // element; if there is none, null is passed to the manager.
                            MacroVariantManager _momPathManager = new
                               MacroVariantManager(ConfigDOM.DocumentElement.SelectSingleNode(
                                                                "macro-variants"));
                            _filePathFormatter = new FilePathFormatter(_momPathManager);
                        }
                    }
                }
                return _filePathFormatter;
            }
        }

        #endregion
    }
}
