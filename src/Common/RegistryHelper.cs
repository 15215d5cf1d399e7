/*
 * Reads the install directory from the machine registry on every access; when missing or empty, it
 * returns the application base directory without trailing slashes.
 */
using System;
using Microsoft.Win32;

namespace SelsaRo.AIF.MOM.Common
{
    public class RegistryHelper
    {
        /// <summary>
        /// MOM安装目录：注册表中的InstallDir，没有时为运行程序所在目录
        /// </summary>
        public static string MOMInstallDir
        {
            get
            {
                string sDir = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\SelsaRo\AIF\MOM", "InstallDir", null) as string;
                return string.IsNullOrEmpty(sDir) ? AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') : sDir;
            }
        }
    }
}
