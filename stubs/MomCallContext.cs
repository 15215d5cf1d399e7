// Stand-in for the gateway host's call context, which the host hands to a protocol plug-in at run
// time. It is not the host's code: it only keeps the named objects that the plug-in reads and
// stores during a call.
using System.Collections;

namespace UFIDA.U8.MomServiceCommon
{
    /// <summary>
    /// 宿主的调用上下文。
    /// </summary>
    public class MomCallContext
    {
        private static MomCallContext __instance = new MomCallContext();
        private EnvContext envContext = new EnvContext();

        public static MomCallContext Instance
        {
            get
            {
                return __instance;
            }
        }

        public EnvContext EnvContext
        {
            get
            {
                return this.envContext;
            }
        }
    }

    /// <summary>
    /// 按名称保存的上下文对象表。
    /// </summary>
    public class EnvContext
    {
        private Hashtable contexts = new Hashtable();

        public object GetContext(string sName)
        {
            return this.contexts[sName];
        }

        public void SetContext(string sName, object oValue)
        {
            this.contexts[sName] = oValue;
        }
    }
}
