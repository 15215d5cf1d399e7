/*
 * Tests for the configuration side of COMAdapterForOldAPI. They drive its modal dialogs through
 * Dialogs.Run, which hands each step to the topmost open form in turn, and then check the
 * parameter XML that comes back and the interface left in adapter.ESBSDL. Calc is the class whose
 * methods the dialog reads from this test assembly, and Params builds the runtime parameters that
 * point Modify at it. One test clears a private static cache by reflection and moves the shared
 * configuration file away and back, so it must not overlap other tests.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using SelsaRo.AIF.MOM.Common;
using SelsaRo.AIF.MOM.MOMProtocol;
using Xunit;

namespace SelsaRo.AIF.MOM.Tests
{
    /// <summary>
    /// A class that the configuration dialog reads from this library.
    /// </summary>
    public class Calc
    {
        /// <summary>
        /// Covers three kinds of parameter: an int by value, a ref double and a string with a
        /// default. ConfigureGeneratesTheInterfaceOfTheTypedMethod expects these as in, inout with
        /// byRef true, and in with optional true.
        /// </summary>
        public double Add(int a, ref double b, string c = "")
        {
            // c does not enter the result, so with a = 2 and b = 3.5 the return is 5.5.
            return a + b;
        }

        /// <summary>
        /// Its Int64 parameter and return are what auto generation rejects in
        /// AnUnconvertibleTypeKeepsTheEarlierInterface.
        /// </summary>
        public long Big(long a)
        {
            return a;
        }
    }

    public class ConfigurationTests
    {
        /// <summary>
        /// GetFilePath resolves the $(BinDir) prefix to the application base directory, as the
        /// first test asserts.
        /// </summary>
        private const string Dll = "$(BinDir)\\Tests.dll";

        /// <summary>
        /// sMethodName goes into an attribute without escaping, so it must be XML-safe. The Org
        /// category and the display flags must come back unchanged from Modify in
        /// ModifyGivesTheSameParametersBackOnOk.
        /// </summary>
        private static string Params(string sMethodName)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><momEndPointProtocol name=\"COMForOldApi\"><runtimeParameters>"
                + "<param name=\"DLLFilePath\" value=\"" + Dll + "\" description=\"\" display=\"true\" />"
                + "<param name=\"ProgID\" value=\"Tests.Calc\" description=\"\" display=\"true\" />"
                + "<param name=\"Server\" value=\".\" description=\"\" display=\"false\" />"
                + "<param name=\"ClassName\" value=\"Calc\" description=\"\" display=\"true\" />"
                + "<param name=\"MethodName\" value=\"" + sMethodName + "\" description=\"\" display=\"true\" />"
                + "<param name=\"AdapterProgID\" value=\"MathLib.Adapter\" description=\"\" display=\"true\" />"
                + "<category name=\"APIAdapterContext\"><param name=\"Org\" value=\"1\" /></category>"
                + "</runtimeParameters></momEndPointProtocol>";
        }

        [Fact]
        public void StoredPathVariantsAreReplaced()
        {
            string sPath = COMForOldAPICommon.FilePathFormatter.GetFilePath(Dll);
            // Backslashes become '/' before GetFullPath, so the comparison still holds where '\'
            // is not a directory separator.
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tests.dll"), Path.GetFullPath(sPath.Replace('\\', '/')));
            // A path without the prefix comes back unchanged, and so does an empty one.
            Assert.Equal("/tmp/a.dll", COMForOldAPICommon.FilePathFormatter.GetFilePath("/tmp/a.dll"));
            Assert.Equal("", COMForOldAPICommon.FilePathFormatter.GetFilePath(""));

            // A configuration file that is missing on first use is read once it is back.
            string sCfg = Path.Combine(RegistryHelper.MOMInstallDir, "UFMOMCF/MOMTrans/MOMStandardProtocols/MOMStandardProtocols.xml");
            // Clearing the cached DOM forces ConfigDOM to read the file again. Otherwise a DOM
            // cached by an earlier test would be returned and the Null check would fail.
            typeof(COMForOldAPICommon).GetField("__cfgDom", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            File.Move(sCfg, sCfg + ".bak");
            try
            {
                Assert.Null(COMForOldAPICommon.ConfigDOM);
            }
            finally
            {
                // Restored in finally, so a failed assert does not leave the file missing for
                // later tests.
                File.Move(sCfg + ".bak", sCfg);
            }
            // The null from the missing file is not cached: the next access loads the restored
            // file.
            Assert.Equal("MOMStandardProtocols", COMForOldAPICommon.ConfigDOM.DocumentElement.Name);
        }

        [Fact]
        public void ConfigureGeneratesTheInterfaceOfTheTypedMethod()
        {
            COMAdapterForOldAPI adapter = new COMAdapterForOldAPI();
            // Steps run in order. View with no interface must report an error. After that, the
            // path, class and method are filled in, and auto generation must still find Add
            // although the method text carries a trailing space.
            string sParams = Dialogs.Run(adapter.Configure,
                f => Dialogs.Click(f, "butView"),
                Dialogs.Message("接口定义不完整."),
                f => Dialogs.Set(f, "txtAsmPath", Dll),
                f => Dialogs.Set(f, "cmbClass", "Calc"),
                f => ((ComboBox)f.Controls.Find("cmbMethod", true)[0]).DroppedDown = true,
                f => Dialogs.Set(f, "cmbMethod", "Add "),
                f => Dialogs.Click(f, "butAutoGenerate"),
                Dialogs.Message("自动生成成功."),
                f => Dialogs.Set(f, "cmbMethod", "Add"),
                f => Dialogs.Set(f, "txtAdapterProgID", "MathLib.Adapter"),
                f => Dialogs.Click(f, "butOk"));

            // ProgID is composed from the assembly and class, and MethodName takes the last text
            // set, "Add" without the space.
            Assert.Contains("<param name=\"ProgID\" value=\"Tests.Calc\"", sParams);
            Assert.Contains("<param name=\"MethodName\" value=\"Add\"", sParams);
            // Each parameter's index is its position. The return type becomes a last parameter
            // with direction retval and no index or name.
            Assert.Contains("<operation name=\"Add\"><parameters>"
                + "<parameter index=\"0\" name=\"a\" type=\"System.Int32\" direction=\"in\" optional=\"false\" byRef=\"false\" uapMetaType=\"\" uapMetaID=\"\" isBoHead=\"false\" isBoBody=\"false\" />"
                + "<parameter index=\"1\" name=\"b\" type=\"System.Double\" direction=\"inout\" optional=\"false\" byRef=\"true\" uapMetaType=\"\" uapMetaID=\"\" isBoHead=\"false\" isBoBody=\"false\" />"
                + "<parameter index=\"2\" name=\"c\" type=\"System.String\" direction=\"in\" optional=\"true\" byRef=\"false\" uapMetaType=\"\" uapMetaID=\"\" isBoHead=\"false\" isBoBody=\"false\" />"
                + "<parameter type=\"System.Double\" direction=\"retval\" byRef=\"false\" uapMetaType=\"\" uapMetaID=\"\" isBoHead=\"false\" isBoBody=\"false\" />"
                + "</parameters></operation>", adapter.ESBSDL);
        }

        [Fact]
        public void AnUnconvertibleTypeKeepsTheEarlierInterface()
        {
            COMAdapterForOldAPI adapter = new COMAdapterForOldAPI();
            adapter.ESBSDL = "<earlier />";
            Dialogs.Run(() => adapter.Modify(Params("Big")),
                f => Dialogs.Click(f, "butAutoGenerate"),
                Dialogs.Message("类型Int64不能转换为托管类型."),
                f => Dialogs.Click(f, "butOk"));
            // A failed generation leaves the interface that was there before.
            Assert.Equal("<earlier />", adapter.ESBSDL);
        }

        [Fact]
        public void ModifyGivesTheSameParametersBackOnOk()
        {
            COMAdapterForOldAPI adapter = new COMAdapterForOldAPI();
            adapter.ESBSDL = "<serviceInterface><operation name=\"Add\" /></serviceInterface>";
            string sResult = Dialogs.Run(() => adapter.Modify(Params("Add")), f => Dialogs.Click(f, "butOk"));
            XmlDocument expected = new XmlDocument();
            expected.LoadXml(Params("Add"));
            // Comparing with an XmlDocument's serialisation of the same input shows the parameters
            // pass through Ok unchanged.
            Assert.Equal(expected.OuterXml, sResult);
        }

        [Fact]
        public void EditKeepsTheEarlierInterfaceUnlessGivenXml()
        {
            COMAdapterForOldAPI adapter = new COMAdapterForOldAPI();
            adapter.ESBSDL = "<earlier />";
            // Invalid XML is refused on Ok, and Cancel keeps the earlier interface. Valid XML with
            // operation X is stored as operation Add, the method named in the parameters.
            Dialogs.Run(() => adapter.Modify(Params("Add")),
                f => Dialogs.Click(f, "butEdit"),
                f => Dialogs.Set(f, "txtESBSDL", "<serviceInterface>"),
                f => Dialogs.Click(f, "butOk"),
                Dialogs.Message("接口定义不是有效的XML"),
                f => Dialogs.Click(f, "butCancel"),
                f => Assert.Equal("<earlier />", ((COMForOldAPIConfiguration)f).ESBSDL),
                f => Dialogs.Click(f, "butEdit"),
                f => Dialogs.Set(f, "txtESBSDL", "<serviceInterface><operation name=\"X\" /></serviceInterface>"),
                f => Dialogs.Click(f, "butOk"),
                f => Dialogs.Click(f, "butOk"));
            Assert.Equal("<serviceInterface><operation name=\"Add\" /></serviceInterface>", adapter.ESBSDL);
        }

        [Fact]
        public void ViewShowsTheInterfaceIndented()
        {
            COMAdapterForOldAPI adapter = new COMAdapterForOldAPI();
            adapter.ESBSDL = "<serviceInterface><operation name=\"Add\"><parameters><parameter index=\"0\">a&amp;</parameter></parameters></operation></serviceInterface>";
            string sShown = null;
            Dialogs.Run(() => adapter.Modify(Params("Add")),
                f => Dialogs.Click(f, "butView"),
                f => sShown = f.Controls.Find("txtMsgSchema", true)[0].Text);
            // The view shows an XML declaration with a leading space, two-space indentation, CRLF
            // line ends and escaped entities kept as they were.
            Assert.Equal(" <?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n<serviceInterface>\r\n  <operation name=\"Add\">\r\n    <parameters>\r\n"
                + "      <parameter index=\"0\">a&amp;</parameter>\r\n    </parameters>\r\n  </operation>\r\n</serviceInterface>\r\n", sShown);
        }
    }
}
