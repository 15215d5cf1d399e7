/*
 * Runs the adapter from the command line: the first argument picks configure, modify or send, the
 * next two name files whose text is passed in, and the result is printed followed by ESBSDL or the
 * exception text.
 */
using System;
using System.IO;
using SelsaRo.AIF.MOM.MOMProtocol;

namespace SelsaRo.AIF.MOM.Example
{
    /// <summary>
    /// 代替网关宿主：创建协议，按第一个参数配置、修改协议参数或发送消息。
    /// </summary>
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            COMAdapterForOldAPI adapter = new COMAdapterForOldAPI();
            // With no arguments args[0] throws; any other first argument prints nothing.
            switch (args[0])
            {
                case "configure":
                    Console.WriteLine(adapter.Configure());
                    Console.WriteLine(adapter.ESBSDL);
                    break;
                case "modify":
                    adapter.ESBSDL = File.ReadAllText(args[2]);
                    Console.WriteLine(adapter.Modify(File.ReadAllText(args[1])));
                    Console.WriteLine(adapter.ESBSDL);
                    break;
                case "send":
                    Console.WriteLine(adapter.Send(File.ReadAllText(args[1]), File.ReadAllText(args[2])));
                    Console.WriteLine(adapter.GetException());
                    break;
            }
        }
    }
}
