/*
 * Tests for the sending side of COMAdapterForOldAPI. Each bad message or bad set of parameters
 * must either return an error constant with its reason readable through GetException, or return a
 * reply holding an exception element. RPCParameter is checked for how it converts values and
 * writes them back. The call context singleton and the log file are shared by all callers, so the
 * test that sets the context clears it again in finally, and each log check deletes the log first.
 * Test parallelisation is disabled for the assembly.
 */
using System;
using System.IO;
using System.Xml;
using SelsaRo.AIF.MOM.Common;
using SelsaRo.AIF.MOM.Common.MessageObjectModel;
using SelsaRo.AIF.MOM.MOMProtocol;
using UFIDA.U8.MomServiceCommon;
using Xunit;

namespace SelsaRo.AIF.MOM.Tests
{
    /// <summary>
    /// An API adapter as the host keeps it in the call context: its business facade is a Calc.
    /// </summary>
    public class CalcAdapter
    {
        /// <summary>
        /// Returns a new Calc on each call, so Send reaches Calc.Add through this facade.
        /// </summary>
        public object GetBusinessFacade()
        {
            return new Calc();
        }
    }

    public class SendTests
    {
        /// <summary>
        /// ProgID and AdapterProgID are the only names that the Replace calls below turn into other
        /// names.
        /// </summary>
        private const string Params = "<momEndPointProtocol name=\"COMForOldApi\"><runtimeParameters>"
            + "<param name=\"ProgID\" value=\"MathLib.Calc\" /><param name=\"MethodName\" value=\"Add\" />"
            + "<param name=\"AdapterProgID\" value=\"MathLib.Adapter\" /></runtimeParameters></momEndPointProtocol>";

        /// <summary>
        /// Builds an Add request with a = 2 and b given as text, so a non-numeric sB exercises
        /// conversion failure.
        /// </summary>
        private static string Message(string sB)
        {
            return "<momMessage><msgBody><serviceInterface><operation name=\"Add\"><parameters>"
                + "<parameter index=\"0\" name=\"a\" type=\"System.Int32\" direction=\"in\" optional=\"false\">2</parameter>"
                + "<parameter index=\"1\" name=\"b\" type=\"System.Double\" direction=\"in\" optional=\"false\">" + sB + "</parameter>"
                + "<parameter type=\"System.Double\" direction=\"retval\" byRef=\"false\" />"
                + "</parameters></operation></serviceInterface></msgBody></momMessage>";
        }

        [Fact]
        public void SendReachesTheAdapterOrNamesWhatIsWrong()
        {
            COMAdapterForOldAPI adapter = new COMAdapterForOldAPI();

            // With no adapter in the context, Send still returns a reply whose operation holds the
            // initialisation exception.
            string sReply = adapter.Send(Message("3.5"), Params);
            Assert.Contains("<operation name=\"Add\"><exception", sReply);
            Assert.Contains("API适配器\"MathLib.Adapter\"初始化失败", sReply);

            // Only a message that is not valid gives MOM_TRANS_FALSE; every other failure below
            // gives MOM_CALLAPP_FALSE.
            Assert.Equal(MOMErrorConst.MOM_TRANS_FALSE, adapter.Send("no message", Params));
            Assert.Contains("<message>消息无效.</message>", adapter.GetException());

            // The match includes the quotes, so it renames only ProgID and leaves AdapterProgID
            // whole.
            Assert.Equal(MOMErrorConst.MOM_CALLAPP_FALSE, adapter.Send(Message("3.5"), Params.Replace("\"ProgID\"", "\"Other\"")));
            Assert.Contains("缺少ProgID", adapter.GetException());
            Assert.Equal(MOMErrorConst.MOM_CALLAPP_FALSE, adapter.Send(Message("3.5"), Params.Replace("AdapterProgID", "Other")));
            Assert.Contains("适配器ProgID不能为空", adapter.GetException());
            // Both the start and end tags are renamed, so the XML stays well formed but has no
            // operation element.
            Assert.Equal(MOMErrorConst.MOM_CALLAPP_FALSE, adapter.Send(Message("3.5").Replace("operation", "op"), Params));
            Assert.Contains("没有operation节点", adapter.GetException());
            Assert.Equal(MOMErrorConst.MOM_CALLAPP_FALSE, adapter.Send(Message("3.5"), "no params"));
            Assert.Contains("协议参数无效", adapter.GetException());

            // A b of "x" cannot become a Double, and the reply reports a SerializeException naming
            // b.
            sReply = adapter.Send(Message("x"), Params);
            Assert.Contains("<exception type=\"SelsaRo.AIF.MOM.Common.SerializeException\">", sReply);
            Assert.Contains("参数b的值", sReply);

            // With the host's adapter in the call context, an inout value is written back from its
            // place among the parameters, whatever their indexes. Mono then refuses to release a
            // facade that is not a COM object, so the reply is read from the log.
            string sMessage = "<momMessage><msgBody><serviceInterface><operation name=\"Add\"><parameters>"
                + "<parameter index=\"1\" name=\"a\" type=\"System.Int32\" direction=\"in\" optional=\"false\">2</parameter>"
                + "<parameter index=\"2\" name=\"b\" type=\"System.Double\" direction=\"inout\" optional=\"false\">3.5</parameter>"
                + "<parameter index=\"3\" name=\"c\" type=\"System.String\" direction=\"in\" optional=\"false\">x</parameter>"
                + "<parameter type=\"System.Double\" direction=\"retval\" byRef=\"false\" />"
                + "</parameters></operation></serviceInterface></msgBody></momMessage>";
            string sLog = Path.Combine(RegistryHelper.MOMInstallDir, "UFMOMCF/MOMTrans/MOMStandardProtocols/Log/MSCOMProtocol.log");
            File.Delete(sLog);
            // Cleared in finally, because the first call above expects the adapter to fail to
            // initialise when none is in the context.
            MomCallContext.Instance.EnvContext.SetContext("BizAPIAdapter", new CalcAdapter());
            try
            {
                Assert.Throws<ArgumentException>(() => adapter.Send(sMessage, Params));
            }
            finally
            {
                MomCallContext.Instance.EnvContext.SetContext("BizAPIAdapter", null);
            }
            // 5.5 in the retval element is Calc.Add's result, 2 + 3.5.
            Assert.Contains("optional=\"false\">3.5</parameter><parameter type=\"System.Double\" direction=\"retval\" byRef=\"false\">5.5</parameter>",
                File.ReadAllText(sLog));
        }

        [Fact]
        public void RPCParameterConvertsInvariantlyAndWritesTheValueBack()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<parameter index=\"1\" name=\"d\" type=\"System.DateTime\" direction=\"inout\" optional=\"true\">12/31/2006 23:59:00</parameter>");
            RPCParameter param = new RPCParameter(doc.DocumentElement);
            // The month-first text parses to 31 December 2006.
            Assert.Equal(new System.DateTime(2006, 12, 31, 23, 59, 0), param.Value);
            Assert.Equal(1, param.Index);
            Assert.True(param.IsOptional);
            // Attributes are kept as they were and the new value is escaped: a<&b becomes
            // a&lt;&amp;b.
            Assert.Equal("<parameter index=\"1\" name=\"d\" type=\"System.DateTime\" direction=\"inout\" optional=\"true\">a&lt;&amp;b</parameter>",
                param.ConstructureResponse("a<&b"));

            doc.LoadXml("<parameter index=\"0\" name=\"n\" type=\"System.Int32\" direction=\"out\" optional=\"false\">x</parameter>");
            // An out value is not converted, so "x" gives a null Value rather than an error.
            Assert.Null(new RPCParameter(doc.DocumentElement).Value);
            doc.DocumentElement.SetAttribute("direction", "in");
            // The same element as an in parameter throws, and the message names parameter n.
            Assert.Contains("参数n", Assert.Throws<SerializeException>(() => new RPCParameter(doc.DocumentElement)).Message);
        }

        [Fact]
        public void SendLogsItsErrorPath()
        {
            string sLog = Path.Combine(RegistryHelper.MOMInstallDir, "UFMOMCF/MOMTrans/MOMStandardProtocols/Log/MSCOMProtocol.log");
            if (File.Exists(sLog))
            {
                File.Delete(sLog);
            }
            // The cast selects the MOMMessage overload, and a null message returns
            // MOM_CALLAPP_FALSE and writes its reason to the log.
            Assert.Equal(MOMErrorConst.MOM_CALLAPP_FALSE, new COMAdapterForOldAPI().Send((MOMMessage)null, Params));
            Assert.Contains("MSCOMForRPC.Send:msg不能为空.", File.ReadAllText(sLog));
        }
    }
}
