/*
 * Bridges a MOM message to a COM business API through late binding. The string overload of Send
 * parses the message and hands it to the MOMMessage overload. That overload reads the protocol
 * parameters (ProgID, AdapterProgID and an optional MethodName) and the operation parameters in
 * the message body. It then reuses an API adapter cached in the call context, or creates and
 * initializes one, and asks it for a business facade. It invokes the method on that facade and
 * returns a serviceInterface XML built from the out, inout and retval values. Configure and Modify
 * drive a configuration form and turn its fields into momEndPointProtocol parameter XML.
 */
using System;
using SelsaRo.AIF.MOM.Common;
using SelsaRo.AIF.MOM.Common.Error;
using SelsaRo.AIF.MOM.Common.MessageObjectModel;
using System.Collections;
using System.Reflection;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using System.Runtime.InteropServices;
using UFIDA.U8.MomServiceCommon;

namespace SelsaRo.AIF.MOM.MOMProtocol
{
    /// <summary>
    /// COMAdapterForOldAPI 的摘要说明。
    /// </summary>
    public class COMAdapterForOldAPI : IMOMProtocol, IMOMProtocolConfig, IESBSDLMsgType
    {
        #region 协议实现

        /// <summary>
        /// Holds the last protocol-level error returned by GetException; it is set only on the
        /// early-failure paths of Send and the string overload, and a successful call does not
        /// reset it.
        /// </summary>
        private string __sException = "";

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public COMAdapterForOldAPI()
        {
        }
        #endregion

        #region 内部方法

        // 2006.4.16
        private object CreateApiAdapter(string progID)
        {
            // With throwOnError false an unregistered ProgID yields null rather than an exception,
            // so the check below raises one that names the ProgID.
            Type type = Type.GetTypeFromProgID(progID, false);

            if (type == null)
            {
                throw new Exception(string.Format("Adapter:'{0}' is Invalid!", progID));
            }
            // For a COM type from a ProgID this creates the COM object itself; the caller receives
            // it as a late-bound object.
            return Activator.CreateInstance(type);
        }

        #endregion

        #region IMOMProtocol 成员

        /// <summary>
        /// 执行MOM消息
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <returns></returns>
        public string Send(MOMMessage msg, string sArg)
        {
            // A null message gets no response XML; the failure is recorded for GetException and
            // the MOM call-failure constant is returned.
            if (msg == null)
            {
                string sErr = "MSCOMForRPC.Send:msg不能为空.";
                COMForOldAPICommon.Log.WriteDebug(sErr);
                __sException = MOMException.ConstructException(ExceptionType.MOMProtocolAdpater,
                    ProcState.NotProcess, sErr);
                return MOMErrorConst.MOM_CALLAPP_FALSE;
            }
            //处理Client端,2003.12.22.
            MOMMessage.Instance = msg;

            string sMethodName = "";

            object oResObject = null;
            // Read before the try block, so an exception raised while reading the body reaches the
            // caller instead of becoming an exception response.
            string sMsgBody = msg.MsgBody.MessageBodyData;
            string sRpcReq = "";

            //2006.4.22
            object clientLogin = null;

            // Anything not handled by the inner catches ends in the catch at the bottom, which
            // releases the facade and returns an exception response XML.
            try
            {
                // 处理协议参数
                Hashtable htable = Common.ToHashtableFromProtocolParamsXML(sArg);
                // A null or empty parameter table means the protocol parameters could not be read
                // or had no entries, so nothing is attempted.
                if (htable == null || htable.Count == 0)
                {
                    string errMsg = "MSDCOMForRpc协议参数无效.";
                    __sException = MOMException.ConstructException(ExceptionType.MOMProtocolAdpater,
                            ProcState.NotProcess, errMsg);
                    return MOMErrorConst.MOM_CALLAPP_FALSE;
                }

                #region 分解
                XmlDocument rpcDom = new XmlDocument();
                rpcDom.LoadXml(sMsgBody);
                // The absolute XPath requires the body's root element to be serviceInterface with
                // an operation child; any other shape is rejected here.
                XmlNode opNode = rpcDom.DocumentElement.SelectSingleNode("/serviceInterface/operation");
                if (opNode == null)
                {
                    string errMsg = "消息体中没有operation节点.";
                    __sException = MOMException.ConstructException(ExceptionType.MOMProtocolAdpater,
                        ProcState.NotProcess, errMsg);
                    return MOMErrorConst.MOM_CALLAPP_FALSE;
                }

                // A MethodName protocol parameter overrides the operation's name attribute, so the
                // configured method is called whatever the message names.
                if (!htable.ContainsKey("MethodName"))
                {
                    sMethodName = opNode.Attributes["name"].Value;
                }
                else
                {
                    sMethodName = (string)htable["MethodName"];
                }
                // Keyed by each parameter's Index, so arguments are passed in Index order rather
                // than document order; a duplicate Index makes Add throw, which the outer catch
                // reports.
                SortedList sortedparameters = new SortedList();
                ArrayList InAndOutParams = new ArrayList(); //InOut类型的参数,Out类型也包括在其中
                RPCParameter retvalParam = null;

                COMForOldAPICommon.Log.WriteDebug("调自动服务参数：\r\n" + opNode.OuterXml);

                XmlNodeList paramsNodeList = rpcDom.DocumentElement.SelectNodes(
                                                        "/serviceInterface/operation/parameters/parameter");
                if (paramsNodeList != null && paramsNodeList.Count > 0)
                {
                    foreach (XmlNode paramNode in paramsNodeList)
                    {
                        // The direction attribute must exist on every parameter node; a missing
                        // one throws and is reported by the outer catch.
                        string direction = paramNode.Attributes["direction"].Value;
                        // If several parameters are marked retval, the last one wins.
                        if (direction.ToLower() == "retval")
                        {
                            retvalParam = new RPCParameter(paramNode as XmlElement);
                        }
                        else
                        {
                            // A parameter whose value cannot be deserialized ends the call at once
                            // with an exception response, before any COM object is created.
                            try
                            {
                                RPCParameter _rpcparam = new RPCParameter(paramNode as XmlElement);
                                // Optional parameters are left out of the argument array entirely,
                                // so they take no position in the call.
                                if (!_rpcparam.IsOptional)
                                {
                                    sortedparameters.Add(_rpcparam.Index, _rpcparam);

                                    if (_rpcparam.ParamDirection.ToLower() == "out"
                                        || _rpcparam.ParamDirection.ToLower() == "inout")
                                    {
                                        InAndOutParams.Add(_rpcparam);
                                    }
                                }
                            }
                            catch (SerializeException ex)
                            {
                                COMForOldAPICommon.Log.WriteDebug(ex.Message);
                                return ConstructRPCResponseError(sMethodName, "", ex);
                            }
                        }
                    }
                }
                // Positions are dense even when Index values are not, e.g. indexes 5, 0, 2 become
                // argument positions 0, 1, 2 holding the parameters with Index 0, 2 and 5.
                int paramsCount = sortedparameters.Count;
                object[] paramsArray = new object[paramsCount];

                if (paramsCount > 0)
                {
                    for (int i = 0; i < paramsCount; i++)
                    {
                        RPCParameter _param = sortedparameters.GetByIndex(i) as RPCParameter;
                        paramsArray[i] = _param.Value;
                    }
                }

                #endregion

                #region 调Api

                // ProgID must be configured, but in this method it only appears in log and error
                // text; the object actually called comes from the adapter's GetBusinessFacade.
                if (!htable.ContainsKey("ProgID"))
                {
                    string errMsg = "COMForOldAPI协议参数缺少ProgID.";
                    __sException = MOMException.ConstructException(ExceptionType.MOMProtocolAdpater,
                        ProcState.NotProcess, errMsg);
                    return MOMErrorConst.MOM_CALLAPP_FALSE;
                }
                
                string sProgID = (string)htable["ProgID"];

                #region 调api

                //取适配器器名称

                COMForOldAPICommon.Log.WriteDebug("开始初始化业务组件适配器");
                // Checked before the context lookup, so AdapterProgID is required even when a
                // cached adapter will be reused.
                if (!htable.ContainsKey("AdapterProgID"))
                {
                    string errMsg = "COMForOldAPI协议参数无效,适配器ProgID不能为空.";
                    __sException = MOMException.ConstructException(ExceptionType.MOMProtocolAdpater,
                        ProcState.NotProcess, errMsg);
                    return MOMErrorConst.MOM_CALLAPP_FALSE;
                }
                
                string sAdapterProgID = (string)htable["AdapterProgID"];
                Type sAdapterType = null;
                try
                {
                    object objAPIAdapter = null;                    

                    #region Tmp3 2006.4.17
                    // An adapter stored in the call context under "BizAPIAdapter" is reused as is,
                    // and Init is not called again.
                    objAPIAdapter = UFIDA.U8.MomServiceCommon.MomCallContext.Instance.EnvContext.GetContext("BizAPIAdapter");
                    if (objAPIAdapter != null)
                    {
                        sAdapterType = objAPIAdapter.GetType();
                        COMForOldAPICommon.Log.WriteDebug("从上下文中取Api适配器对象");
                    }
                    else
                    {
                        objAPIAdapter = CreateApiAdapter(sAdapterProgID);
                        // CreateApiAdapter already throws for an unregistered ProgID; this guard
                        // covers a null instance.
                        if (objAPIAdapter == null)
                        {
                            throw new Exception("the concrete adapter:'" + sAdapterProgID + "' is invalid!");
                        }                       
                        
                        ///调用通用接口进行初始化
                        clientLogin = UFIDA.U8.MomServiceCommon.MomCallContext.Instance.EnvContext.GetContext("u8login");

                        //2006.4.22
                        object _dbConnectionObject = UFIDA.U8.MomServiceCommon.MomCallContext.Instance
                                                                        .EnvContext.GetContext("dbconnectionObject");

                        // Defaults to false when the context has no value; a stored value that is
                        // not a bool makes the cast throw, which is reported as an adapter
                        // initialization failure.
                        bool _isIndependenceTransaction = false;
                        object oIsIndependenceTransaction = UFIDA.U8.MomServiceCommon.MomCallContext.Instance
                                                                                    .EnvContext.GetContext("isIndependenceTransaction");
                        if (oIsIndependenceTransaction != null)
                        {
                            _isIndependenceTransaction = (bool)oIsIndependenceTransaction;
                        }

                        // Init is bound late, so these four arguments must match the adapter's
                        // Init signature in this order: login, call context, database connection,
                        // independent-transaction flag.
                        object[] initParams = new object[] { clientLogin, MomCallContext.Instance, _dbConnectionObject,
                                                                 _isIndependenceTransaction};

                        sAdapterType = objAPIAdapter.GetType();
                        sAdapterType.InvokeMember("Init",
                            BindingFlags.InvokeMethod,
                            null,
                            objAPIAdapter,
                            initParams,
                            null,
                            CultureInfo.CurrentCulture,
                            null);
                        // Cached only after Init succeeds, so a failed Init leaves nothing behind
                        // and the next Send tries again.
                        UFIDA.U8.MomServiceCommon.MomCallContext.Instance.EnvContext.SetContext("BizAPIAdapter", objAPIAdapter);
                    }

                    // 调API
                    oResObject
                        = sAdapterType.InvokeMember("GetBusinessFacade",
                            BindingFlags.InvokeMethod, null, objAPIAdapter, null, null, CultureInfo.CurrentCulture, null);
                    #endregion
                    
                }
                catch (Exception ex)
                {
                    // Covers the context lookup, adapter creation, Init and GetBusinessFacade; the
                    // response names the adapter ProgID together with the exception's own message.
                    string exMsg = ConstructRPCResponseError(sMethodName, 
                                                            String.Format("API适配器\"{0}\"初始化失败", sAdapterProgID), ex);
                    COMForOldAPICommon.Log.WriteDebug(exMsg);
                    return exMsg;
                }
                #endregion

                COMForOldAPICommon.Log.WriteDebug("开始调用API");

                #region Tmp3
                // A method without arguments is invoked with a null argument array.
                if (paramsCount == 0)
                {
                    paramsArray = null;
                }
                bool bChangedRetVal = false;
                object oRetVal = null;

                // The modifier marks which argument positions are by-reference, so the late-bound
                // call writes out and inout values back into paramsArray. For example, with sorted
                // keys 0, 1, 2 and an inout parameter at key 1, slot 1 is set to true.
                ParameterModifier[] parammodifiers = null;
                if (InAndOutParams.Count > 0)
                {
                    ParameterModifier modifier = new ParameterModifier(paramsCount);
                    foreach (RPCParameter rpcparam in InAndOutParams)
                    {
                        modifier[sortedparameters.IndexOfKey(rpcparam.Index)] = true;
                    }
                    parammodifiers = new ParameterModifier[] { modifier };
                }

                //Send Reguest String...
                sRpcReq = "<serviceInterface><operation name=\"" + sMethodName + "\"><parameters>";

                try
                {
                    COMForOldAPICommon.Log.WriteDebug("开始调用自动服务：" + sProgID + "，方法名：" + sMethodName);
                    // The retval parameter is dereferenced next, so a message without a retval
                    // parameter fails inside this try and is reported as a call failure. "void" is
                    // compared case-insensitively, but "system.void" only in lower case.
                    sAdapterType = oResObject.GetType();

                    //2006.4.22
                    if (retvalParam.ParamDataType.ToLower() == "void"
                        || retvalParam.ParamDataType == "system.void")
                    {
                        sAdapterType.InvokeMember(sMethodName, BindingFlags.InvokeMethod, null, oResObject, 
                                                    paramsArray, parammodifiers, CultureInfo.CurrentCulture, null);
                    }
                    else
                    {
                        bChangedRetVal = true;
                        oRetVal = sAdapterType.InvokeMember(sMethodName, BindingFlags.InvokeMethod, null, oResObject,
                                                       paramsArray, parammodifiers, CultureInfo.CurrentCulture, null);
                    }
                    COMForOldAPICommon.Log.WriteDebug("调自动服务结束");
                }
                catch (Exception ex)
                {
                    // On a failed call the facade is released here, because the method returns
                    // before the release further down.
                    if (oResObject != null)
                    {
                        Marshal.ReleaseComObject(oResObject);
                        oResObject = null;
                    }
                    string exMsg = ConstructRPCResponseError(sMethodName, String.Format("调用\"{0}\"对象的方法\"{1}\"失败",sProgID,sMethodName), ex);
                    COMForOldAPICommon.Log.WriteDebug(exMsg);
                    return exMsg;
                }

                #endregion



                // Out and inout values are read from the same sorted position they were passed in,
                // after the call has written them back; when there are no arguments this list is
                // empty, so the nulled array is never indexed.
                if (InAndOutParams.Count > 0)
                {
                    foreach (RPCParameter rpcparam in InAndOutParams)
                    {
                        sRpcReq += rpcparam.ConstructureResponse(paramsArray[sortedparameters.IndexOfKey(rpcparam.Index)]);
                    }
                }
                // The retval element is appended in either case; for a void method oRetVal stays
                // null.
                if (bChangedRetVal)
                {
                    sRpcReq += retvalParam.ConstructureResponse(oRetVal);
                }
                else
                {
                    sRpcReq += retvalParam.ConstructureResponse(oRetVal);
                }
                #endregion
                sRpcReq += "</parameters></operation></serviceInterface>";

                COMForOldAPICommon.Log.WriteDebug("自动服务调用结束,返回结果:\r\n" + sRpcReq);
                                
                // Only the facade is released; the adapter stays alive in the call context for
                // reuse.
                if (oResObject != null)
                {
                    Marshal.ReleaseComObject(oResObject);
                    oResObject = null;
                }
                return sRpcReq;//返给gateway
            }
            catch (Exception ex)
            {
                // Failures from parsing the body, resolving parameters or building the response
                // come here; the response carries only the exception's own message.
                if (oResObject != null)
                {
                    Marshal.ReleaseComObject(oResObject);
                    oResObject = null;
                }
                
                string exceptionMsg = ConstructRPCResponseError(sMethodName, "", ex);
                COMForOldAPICommon.Log.WriteDebug(exceptionMsg);
                return exceptionMsg; //返给gateway
            }
        }

       
        /// <summary>
        /// 构造调用异常的响应
        /// </summary>
        /// <param name="sMethodName"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        private string ConstructRPCResponseError(string sMethodName, String msg, Exception ex)
        {
            // The method name, the exception type names and the caller's msg are inserted as
            // given, while message, source and stack trace text pass through XMLUtility.XmlFormat.
            string sResErr = "<serviceInterface><operation name=\"" + sMethodName + "\"><exception type=\"" +
                        ex.GetType().ToString() + "\">";
            
            // Only one level of inner exception is written; deeper inner exceptions are dropped.
            if (ex.InnerException != null)
            {
                sResErr += "<innerException type=\"" + ex.InnerException.GetType().ToString() + "\">";
                sResErr += "<message>" + XMLUtility.XmlFormat(string.IsNullOrEmpty(ex.InnerException.Message) ? "" : ex.InnerException.Message) + "</message>";
                sResErr += "<display>" + XMLUtility.XmlFormat(string.IsNullOrEmpty(ex.InnerException.Message) ? "" : ex.InnerException.Message) + "</display>";
                sResErr += "<source>" + XMLUtility.XmlFormat(string.IsNullOrEmpty(ex.InnerException.Source) ? "" : ex.InnerException.Source) + "</source>";
                sResErr += "<stackTrace>" + XMLUtility.XmlFormat(string.IsNullOrEmpty(ex.InnerException.StackTrace) ? "" : ex.InnerException.StackTrace) + "</stackTrace>";
                sResErr += "</innerException>";
            } 

            // With a msg the message reads "msg，原因：exception message"; the display element below
            // always holds just the exception message.
            if (string.IsNullOrEmpty(msg))
            {
                sResErr += "<message>" + XMLUtility.XmlFormat(string.IsNullOrEmpty(ex.Message) ? "" : ex.Message) + "</message>";                
            }
            else
            {
                sResErr += "<message>" + msg + "，原因：" + XMLUtility.XmlFormat(string.IsNullOrEmpty(ex.Message) ? "" : ex.Message) +
                                                "</message>";
            }
            sResErr += "<display>" + XMLUtility.XmlFormat(string.IsNullOrEmpty(ex.Message) ? "" : ex.Message) + "</display>";            
            sResErr += "<source>" + XMLUtility.XmlFormat(string.IsNullOrEmpty(ex.Source) ? "" : ex.Source) + "</source>";            
            sResErr += "<stackTrace>" + XMLUtility.XmlFormat(string.IsNullOrEmpty(ex.StackTrace) ? "" : ex.StackTrace) + "</stackTrace>";
            sResErr += "</exception></operation></serviceInterface>";
            return sResErr;

        }

        /// <summary>
        /// 执行MOM消息
        /// </summary>
        /// <param name="sMsg">消息XML</param>
        /// <returns></returns>
        public string Send(string sMsg, string sArg)
        {
            //处理XML类型的协议调用.2003.12.
            MOMMessage msg = new MOMMessage();
            // An unparsable message returns the transport-failure constant, unlike the
            // call-failure constant used by the other overload.
            if (!msg.ConstructFromXml(sMsg))
            {
                string sErr = "消息无效.";
                __sException = MOMException.ConstructException(ExceptionType.MOMProtocolAdpater,
                    ProcState.NotProcess, sErr);
                return MOMErrorConst.MOM_TRANS_FALSE;
            }
            return Send(msg, sArg);
        }

        /// <summary>
        /// 协议最后的异常信息
        /// </summary>
        /// <returns></returns>
        public string GetException()
        {
            // Returns the value from the most recent early failure, or the empty string if none
            // has occurred on this instance.
            return __sException;
        }		

        #endregion

        #endregion

        #region IESBSDLMsgType 成员

        /// <summary>
        /// Filled from the form when Configure or Modify succeeds, and passed back into the form by
        /// Modify.
        /// </summary>
        private string sESBSDL = "";

        /// <summary>
        /// 执行ESBProtocol协议获得ESBSDL消息.
        /// <remarks>
        /// Create:2004.10.14.
        /// </remarks>
        /// </summary>
        public string ESBSDL
        {
            get
            {
                return sESBSDL;
            }
            set
            {
                sESBSDL = value;
            }
        }

        /// <summary>
        /// Defaults to true; within this class it is only stored and returned.
        /// </summary>
        private bool bCreateESBSDL = true;

        /// <summary>
        /// 是否支持生成ESBSDL消息
        /// <remark>
        /// Create:2004.10.15
        /// </remark>
        /// </summary>
        public bool CreateESBSDL
        {
            get
            {
                return bCreateESBSDL;
            }
            set
            {
                bCreateESBSDL = value;
            }
        }

        #endregion

        #region IMOMProtocolConfig 成员

        /// <summary>
        /// 单件化协议配置流程实现
        /// </summary>
        public string Configure()
        {
            // The form is modal; if the user does not finish successfully, null is returned and
            // the stored ESBSDL is unchanged.
            COMForOldAPIConfiguration cfgForm = new COMForOldAPIConfiguration();
            cfgForm.ShowDialog();
            if (cfgForm.bSucceed)
            {
                this.sESBSDL = cfgForm.ESBSDL;
                return ConstructProtocolParams(cfgForm);
            }
            return null;
        }

        /// <summary>
        /// 修改协议参数配置
        /// </summary>
        public string Modify(string sProtocolParams)
        {
            try
            {
                #region  依据 sProtocolParams,实例化COMForOldAPIConfiguration
                // The existing parameter XML pre-fills the form. Each param is matched by name
                // under runtimeParameters, and a missing node leaves that field at the form's
                // default.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(sProtocolParams);
                COMForOldAPIConfiguration cfgForm = new COMForOldAPIConfiguration();
                cfgForm.ESBSDL = this.ESBSDL;
                //节点:ProgID
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode(
                            "/momEndPointProtocol/runtimeParameters/param[@name='ProgID']");
                if (node != null)
                {
                    cfgForm.sProgID =
                            node.Attributes["value"].Value;
                    if (!string.IsNullOrEmpty(cfgForm.sProgID))
                    {
                        // The type library name is the text before the first dot, e.g. "Lib.Class"
                        // gives "Lib".
                        cfgForm.TypeLibName = cfgForm.sProgID.Split('.')[0];
                    }
                }

                //节点:DLLFilePath
                node = xmlDoc.DocumentElement.SelectSingleNode(
                            "/momEndPointProtocol/runtimeParameters/param[@name='DLLFilePath']");
                if (node != null)
                {
                    cfgForm.AssemblyPath =
                            node.Attributes["value"].Value;
                }

                //节点:ClassName
                node = xmlDoc.DocumentElement.SelectSingleNode(
                            "/momEndPointProtocol/runtimeParameters/param[@name='ClassName']");
                if (node != null)
                {
                    string sClassName =
                        node.Attributes["value"].Value.Trim();

                    // A blank ClassName is derived from the last ProgID segment, e.g.
                    // "Lib.Sub.Class" gives "Class"; a ProgID without a dot leaves it empty.
                    if (string.IsNullOrEmpty(sClassName))
                    {
                        string[] split = cfgForm.sProgID.Split('.');
                        if (split.Length > 1)
                        {
                            sClassName = split[split.Length - 1];
                        }
                    }
                    cfgForm.ClassName = sClassName;
                }

                //节点:MethodName
                node = xmlDoc.DocumentElement.SelectSingleNode(
                        "/momEndPointProtocol/runtimeParameters/param[@name='MethodName']");
                if (node != null)
                {
                    cfgForm.MethodName =
                            node.Attributes["value"].Value;
                }

                //2006.1.3 支持COM+,Tmp2
                node = xmlDoc.DocumentElement.SelectSingleNode(
                        "/momEndPointProtocol/runtimeParameters/param[@name='AdapterProgID']");
                if (node != null)
                {
                    cfgForm.sAdapterProgID =
                            node.Attributes["value"].Value;
                }

                //节点:ApiAdapterContext 2006.4.19
                node = xmlDoc.DocumentElement.SelectSingleNode(
                        "/momEndPointProtocol/runtimeParameters/category[@name='APIAdapterContext']");
                if (node != null)
                {
                    // The whole category element is kept as raw XML and appended unchanged by
                    // ConstructProtocolParams.
                    cfgForm.APIAdapterContext = node.OuterXml;
                }
                #endregion

                // If the dialog is cancelled, or any step above throws (shown in a message box),
                // the original parameter string is returned unchanged.
                cfgForm.ShowDialog();
                if (cfgForm.bSucceed)
                {
                    this.sESBSDL = cfgForm.ESBSDL;
                    string sResult = ConstructProtocolParams(cfgForm);
                    // An empty result, such as XML that fails to reparse, keeps the original
                    // parameters rather than erasing them.
                    return string.IsNullOrEmpty(sResult) ? sProtocolParams : sResult;
                }
                return sProtocolParams;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return sProtocolParams;
            }

        }

        /// <summary>
        /// 依据页面参数，返回ProtocolParams的XML;
        /// </summary>
        /// <returns></returns>
        private string ConstructProtocolParams(COMForOldAPIConfiguration cfgFrm)
        {
            // Returns null unless the form reports success, so callers must handle null.
            if (cfgFrm.bSucceed)
            {
                string sProtocolParam = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
                                    "<momEndPointProtocol name=\"COMForOldApi\">" +
                                    "<runtimeParameters>";

                sProtocolParam += "<param name=\"DLLFilePath\" value=\"" + XMLUtility.XmlFormat(cfgFrm.AssemblyPath)
                                + "\" description=\"\" display=\"true\" />";

                sProtocolParam += "<param name=\"ProgID\" value=\"" + XMLUtility.XmlFormat(cfgFrm.sProgID)
                                + "\" description=\"\" display=\"true\" />";

                // Server is always "." and is marked as not displayed.
                sProtocolParam += "<param name=\"Server\" value=\".\" description=\"\" display=\"false\" />";

                sProtocolParam += "<param name=\"ClassName\" value=\"" + XMLUtility.XmlFormat(cfgFrm.ClassName)
                                + "\" description=\"\" display=\"true\" />";

                sProtocolParam += "<param name=\"MethodName\" value=\"" + XMLUtility.XmlFormat(cfgFrm.MethodName)
                                + "\" description=\"\" display=\"true\" />";

                //2006.1.3
                sProtocolParam += "<param name=\"AdapterProgID\" value=\"" + XMLUtility.XmlFormat(cfgFrm.sAdapterProgID)
                    + "\" description=\"\" display=\"true\" />";

                //2006.4.19
                sProtocolParam += cfgFrm.APIAdapterContext;

                // APIAdapterContext was appended raw just above, so its markup must be well formed
                // for the parse below to succeed.
                sProtocolParam += "</runtimeParameters>" +
                                    "</momEndPointProtocol>";

                // Reparsing validates the assembled string; any parse error yields null, and
                // success returns the document's OuterXml.
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(sProtocolParam);
                    return xmlDoc.OuterXml;
                }
                catch
                {
                }
            }
            return null;
        }
        #endregion
    }
}
