/*
 * Reads name-value macros from an XML node, resolving each value to a full path under the install
 * directory, and replaces $(name) tokens in text; FilePathFormatter applies that to paths and
 * turns null or empty into an empty string.
 */
using System.Collections;
using System.IO;
using System.Xml;

namespace SelsaRo.AIF.MOM.Common
{
    /// <summary>
    /// 宏变量：&lt;macro-variants&gt;&lt;variant name="BinDir" value="." /&gt;&lt;/macro-variants&gt;，
    /// 相对路径的值以MOM安装目录为起点。
    /// </summary>
    public class MacroVariantManager
    {
        private Hashtable variants = new Hashtable();

        public MacroVariantManager(XmlNode variantsNode)
        {
            if (variantsNode != null)
            {
                foreach (XmlElement variant in variantsNode.SelectNodes("variant"))
                {
                    // A rooted value ignores the install directory, and "." becomes the directory
                    // itself; a repeated name keeps the last value.
                    this.variants[variant.GetAttribute("name")] =
                        Path.GetFullPath(Path.Combine(RegistryHelper.MOMInstallDir, variant.GetAttribute("value")));
                }
            }
        }

        /// <summary>
        /// 将文本中的 $(name) 替换为变量的值
        /// </summary>
        public string Replace(string sText)
        {
            foreach (DictionaryEntry variant in this.variants)
            {
                // Matching is case-sensitive, and a token without a matching variant stays as
                // written.
                sText = sText.Replace("$(" + variant.Key + ")", (string)variant.Value);
            }
            return sText;
        }
    }

    /// <summary>
    /// 文件路径格式化器
    /// </summary>
    public class FilePathFormatter
    {
        private MacroVariantManager macroVariantManager;

        public FilePathFormatter(MacroVariantManager macroVariantManager)
        {
            this.macroVariantManager = macroVariantManager;
        }

        /// <summary>
        /// 返回替换了宏变量的文件路径
        /// </summary>
        public string GetFilePath(string sPath)
        {
            return string.IsNullOrEmpty(sPath) ? "" : this.macroVariantManager.Replace(sPath);
        }
    }
}
