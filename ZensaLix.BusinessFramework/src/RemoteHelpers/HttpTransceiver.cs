/*
 * Sends JSON requests to back-office services in three ways: an asynchronous callback form queued
 * on HttpManager, a blocking form for sync tasks that deserializes to a runtime type, and a
 * blocking generic form that returns success plus a message. Both blocking forms go through a
 * private Send method. Send answers with a locally built error JSON when the network or server is
 * unreachable, then parses the reply and judges success from its status field. Headers and proxy
 * always come from the caller's TransceiverFactor.
 */
using System;
using System.Linq;
using ZensaLix.HttpCommon;
using ZensaLix.Models.Enums.Portal;
using ZensaLix.Models.Interfaces.Json;
using ZensaLix.Models.JsonModels.Public;
using ZensaLix.Models.LocalModels.BusinessFramework;
using ZensaLix.Utils;
using System.Net;
using ZensaLix.Models.Enums.General;
using ZensaLix.BusinessFramework.Language;

namespace ZensaLix.BusinessFramework.RemoteHelpers
{
    /// <summary>
    /// 调用Http Json接口
    /// </summary>

    class HttpTransceiver 
    {
        //增加异步处理接口
        public virtual void GetJsonData<TReq, TResp>(TReq req, string portalUrl, Action<bool, TResp, Exception> callBack,
            TransceiverFactor transceiverFactor) where TReq : IReqBase where TResp : class, IRespBase
        {
            // The HTTP object is configured with SetParam and then queued with AddHttp; its
            // completion handler is attached afterwards.
            HttpBase httpBase = HttpManager.GetInstance().CreateHttp(transceiverFactor.Headers, transceiverFactor.WebProxy, NetType.HttpJson);
            string dataJson = string.Empty;
            if (req != null)
            {
                dataJson = JsonConvertUtils.ObjToJson(req);
            }

            httpBase.SetParam(portalUrl, "", dataJson);

            HttpManager.GetInstance().AddHttp(httpBase);

            // On success the raw reply is deserialized to TResp and passed with a null exception.
            // On failure the callback gets default TResp and the exception. A null callBack is
            // allowed and simply skipped.
            httpBase.OnDataComplete = delegate(bool b, string respJson, Exception arg3)
            {
                if (b)
                {
                    TResp couponType = JsonConvertUtils.JsonToObject<TResp>(respJson);
                    if (callBack != null)
                    {
                        callBack(b, couponType, null);
                    }
                }
                else
                {
                    if (callBack != null)
                    {
                        callBack(false, default(TResp), arg3);
                    }
                }
            };
        }
        //用于 ModuleSyncHelper.cs，支持初始数据增量更新
        public virtual void GetJsonData(SyncTask businessQueue, Type respType, string portalUrl,
            Action<bool, object, SyncTask> callBack, TransceiverFactor transceiverFactor, bool canLinkToServer)
        {
            string returnMsg;
            object resp;
            // Sends the task's prebuilt ReqJson as is, as a POST with no retries and a 5000 ms
            // timeout. The callback runs on the calling thread with the same task, so the caller
            // can match the result. callBack must not be null, and the message from Send is
            // dropped.
            var ret = Send(businessQueue.ReqJson, portalUrl, respType, out resp, transceiverFactor.Headers, transceiverFactor.WebProxy, canLinkToServer, out returnMsg);
            callBack(ret, resp, businessQueue);
        }
        
        //用于同步类型，以及一般接口请求
        public virtual bool GetJsonData<TReq, TResp>(TReq req, string portalUrl, out TResp resp, TransceiverFactor transceiverFactor, bool canLinkToServer, out string returnMsg,
            int retryCounts = 0, int timeout = 360000)
            where TReq : IReqBase
            where TResp : IRespBase
        {
            // The defaults mean no retries and a 360000 ms (six minute) timeout.
            return Send<TReq, TResp>(req, portalUrl, out resp, transceiverFactor.Headers, transceiverFactor.WebProxy, canLinkToServer, out returnMsg, retryCounts, timeout);

        }

        private bool Send<TReq, TResp>(TReq req, string portalUrl, out TResp resp, WebHeaderCollection headers, IWebProxy webProxy, bool canLinkToServer, out string returnMsg,
            int retryCounts, int timeout) where TReq : IReqBase where TResp : IRespBase
        {
            // The PortalAttribute on the request type decides the HTTP method used below.
            PortalInfo portalInfo = PortalInfoHelper.GetPortalInfo(req);
            string dataJson = "";
            // For GET the parameter string is appended directly to the URL. The form branch below
            // trims a leading '?' from the same output before using it as a body.
            if (portalInfo.RequestMethod == RequestMethods.GET)
            {
                dataJson = ObjectUtils.ObjectToUrlParams(req);
                portalUrl += dataJson;

            }
            else if (headers.AllKeys.Contains("Content-Type") && headers["Content-Type"].Contains("application/json"))
            {
                dataJson = JsonConvertUtils.ObjToJson(req);
            }
            else
            {
                dataJson = ObjectUtils.ObjectToUrlParams(req).TrimStart(new char[] { '?' });
            }

            string respJson = null;

            // When the network or the server is unreachable, nothing is sent. A reply with status
            // 0 and a localized message is built here and goes through the same parsing as a real
            // one.
            if (!NetworkHelper.NetworkAvailable)
            {
                respJson = "{\"status\":0,\"message\":\""
                    + ZensaLix.HttpCommon.Language.LanguageFactory.LanguageKeys.msg_LocalNetworkUnavailable + "\"}";
            }
            else if (!canLinkToServer)
            {
                respJson = "{\"status\":0,\"message\":\""
                    + BusinessFramework.Language.LanguageFactory.LanguageKeys.msg_DonotHaveAccessToTheServer + "\"}";
            }
            else
            {
                string header;
                respJson = HttpJsonRequest.SendRequest(dataJson, portalUrl, out header, headers, webProxy, portalInfo.RequestMethod, retryCounts, timeout);
            }

            resp = default(TResp);

            // A reply containing a ServerResult object that starts with ResultCode (matched
            // case-insensitively) counts as success. It is deserialized whole, with no status
            // check and an empty message.
            if (respJson.ToLower().Contains("\"ServerResult\":{\"ResultCode\"".ToLower()))
            {
                returnMsg = "";
                resp = JsonConvertUtils.JsonToObject<TResp>(respJson);
                return true;
            }

            // Replies from the version compare endpoint are also accepted as they are.
            if (portalUrl.Contains("/client/v1/version/compare".ToLower()))
            {
                returnMsg = "";
                resp = JsonConvertUtils.JsonToObject<TResp>(respJson);
                return true;
            }
            // Any other reply is read as RespBase, and success means ResultStatus equals
            // GeneralYesNo.Yes.
            var respBase = JsonConvertUtils.JsonToObject<RespBase>(respJson);
            if (respBase != null)
            {
                if (respBase.ResultStatus == GeneralYesNo.Yes)
                {
                    resp = JsonConvertUtils.JsonToObject<TResp>(respJson);
                    GetResultMessage<TResp>(resp, out returnMsg);
                }
                else
                {
                    // On failure the server message is returned. resp is rebuilt from the RespBase
                    // fields alone by serializing and re-parsing, so fields specific to TResp keep
                    // their defaults.
                    returnMsg = respBase.message;
                    resp = JsonConvertUtils.JsonToObject<TResp>(JsonConvertUtils.ObjToJson(respBase));
                }

                return respBase.ResultStatus == GeneralYesNo.Yes;
            }

            returnMsg = string.Empty;
            resp = default(TResp);
            return false;

        }
        //用于支持初始数据部分下载
        private bool Send(string reqJson, string portalUrl, Type respType, out object resp, WebHeaderCollection headers, IWebProxy webProxy, bool canLinkToServer, out string returnMsg)
        {
            // This form differs from the generic one: offline replies use the
            // serverResult/resultCode shape, and the method is always POST with no retries and a
            // 5000 ms timeout.
            string respJson = null;

            if (!NetworkHelper.NetworkAvailable)
            {
                respJson = "{\"serverResult\":{\"resultCode\":10010,\"resultMessage\":\""
                    + ZensaLix.HttpCommon.Language.LanguageFactory.LanguageKeys.msg_LocalNetworkUnavailable + "\"}}";
            }
            else if (!canLinkToServer)
            {
                respJson = "{\"serverResult\":{\"resultCode\":10010,\"resultMessage\":\""
                    + BusinessFramework.Language.LanguageFactory.LanguageKeys.msg_DonotHaveAccessToTheServer + "\"}}";
            }
            else
            {
                string header;
                respJson =
                    HttpJsonRequest.SendRequest(reqJson, portalUrl, out header, headers, webProxy, RequestMethods.POST, 0, 5000);

            }

            // The outcome rests entirely on GetResultMessage. If respType does not implement
            // IRespBase, the result is false with an empty message.
            resp = JsonConvertUtils.JsonToObject(respJson, respType);
            return GetResultMessage<object>(resp, out returnMsg);
        }

        //如果有直接或间接继承接口 IRespBase，则判断其error是否为正常，并获取error message
        private bool GetResultMessage<TResp>(TResp resp, out string returnMsg)
        {
            // A null response, or a type without IRespBase, returns false with an empty message.
            IRespBase respBase = resp as IRespBase;
            returnMsg = string.Empty;
            if (respBase == null) return false;
            string errorCode = respBase.status;
            returnMsg = respBase.message;

            // The status string is compared exactly with the number of GeneralYesNo.Yes written as
            // text, so the same number with leading zeros or spaces does not match.
            if (errorCode == ((int)GeneralYesNo.Yes).ToString("d"))
            {
                return true;
            }

            return false;
        }
    }
}
