/*
 * Downloads a URL to a local file and can resume. DoWork and CloudDiskDoWork first run Prepare,
 * which validates through Check and points LocalUrl at a ".tmp" sibling; they then post
 * RequestJson if needed and hand the request to AsynDownload. AsynDownload appends to whatever the
 * temp file already holds, asking the server for the rest with a Range header, and renames the
 * temp file to the final name once the stream ends. SyncDoWork and SyncDownload write straight to
 * LocalUrl with no temp file; SyncDoWork resumes, while SyncDownload always starts over.
 */
using ZensaLix.Utils;
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ZensaLix.HttpCommon
{
    public class HttpDownload : HttpBase
    {
        /// <summary>
        /// JSON body posted with the download request; DoWork sends it only when it is non-empty,
        /// CloudDiskDoWork always sends it.
        /// </summary>
        public string RequestJson;
        /// <summary>
        /// Suffix appended to LocalUrl for the partial file while a download is in progress.
        /// </summary>
        private const string TmpName = ".tmp";

        public HttpDownload(WebHeaderCollection headers, IWebProxy webProxy)
            : base(headers, webProxy)
        {
            NetPriority = NetPriority.PriorityNormal;
            // Timeout is 150 seconds; this class's SetHttpInfo copies Timeout to the request but
            // not ReadWriteTimeout.
            Timeout = 150000;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpDownload;
        }

        /// <summary>
        /// Each failed precondition reports through OnDataComplete, marks the job Complete and
        /// returns false. The checks run in this order: network, server URL, local path, local file
        /// in use, final file already present.
        /// </summary>
        protected override bool Check()
        {
            if(!NetworkHelper.NetworkAvailable)
            {
                if(OnDataComplete != null)
                {
                    OnDataComplete(false, "本地网络不可用，请检查网络连接?", null);
                }

                WorkState = WorkState.Complete;
                return false;
            }

            if(string.IsNullOrEmpty(ServerUrl))
            {
                if(OnDataComplete != null)
                {
                    OnDataComplete(false, "服务器地址为空?", null);
                }

                WorkState = WorkState.Complete;
                return false;
            }

            if(string.IsNullOrEmpty(LocalUrl))
            {
                if(OnDataComplete != null)
                {
                    OnDataComplete(false, "保存地址为空?", null);
                }

                WorkState = WorkState.Complete;
                return false;
            }

            if (FileUtils.IsEmploy(LocalUrl))
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, "文件被占用", null);
                }

                WorkState = WorkState.Complete;
                return false;
            }

            FileInfo fileInfo = new FileInfo(LocalUrl);
            // A file already at the final path counts as success: the callback gets true and no
            // request is made.
            if(fileInfo.Exists)
            {
                if(OnDataComplete != null)
                {
                    OnDataComplete(true, "文件已存在", null);
                }

                WorkState = WorkState.Complete;
                return false;
            }

            return true;
        }

        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            request.Proxy = WebProxy;
            request.Headers = WebHeaders;

            request.Timeout = Timeout;
            request.Accept = "*/*";
            request.Method = StrHttpMethod;

            request.AllowAutoRedirect = true;
            request.KeepAlive = false;
            request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
            var cookie = new CookieContainer();
            request.CookieContainer = cookie;
            request.ContentType = "text/HTML; charset=UTF-8";
        }

        /// <summary>
        /// Must run before the request is built, because it changes LocalUrl to the ".tmp" path
        /// that AsynDownload then opens. On success fileInfo points at that temp file. With BCheck
        /// false, Check is skipped and only the temp file's in-use test remains.
        /// </summary>
        protected bool Prepare(out FileInfo fileInfo)
        {
            if (BCheck && !Check())
            {
                WorkState = WorkState.Complete;
                fileInfo = null;
                return false;
            }

            // Example: LocalUrl "a.zip" becomes "a.zip.tmp" from here on.
            string tmpLocalUrl = LocalUrl + TmpName;
            if (FileUtils.IsEmploy(tmpLocalUrl))
            {
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, "停止http链接", null);
                }

                WorkState = WorkState.Complete;
                fileInfo = null;
                return false;
            }

            fileInfo = new FileInfo(tmpLocalUrl);
            LocalUrl = tmpLocalUrl;

            return true;
        }

        /// <summary>
        /// Runs on the calling thread and blocks until the body is fully read, BCutHttp cancels it,
        /// or an exception is caught. Every path leaves WorkState Complete.
        /// </summary>
        void AsynDownload(HttpWebRequest request, FileInfo fileInfo)
        {
            FileStream fileStream = null;
            try
            {
                // A temp file held by another handle stops the job before any request is sent.
                if (FileUtils.IsEmploy(LocalUrl))
                {
                    if (OnDataComplete != null)
                    {
                        OnDataComplete(false, "停止http链接", null);
                    }

                    WorkState = WorkState.Complete;
                    return;
                }

                // To resume, an existing temp file is opened for writing and its length becomes
                // the start of a Range request.
                if (File.Exists(LocalUrl))
                {
                    // 设置参数
                    fileStream = File.OpenWrite(LocalUrl);
                    long localLen = fileStream.Length;
                    if (localLen > 0)
                    {
                        // Example: a 1,000-byte partial file sends "Range: bytes=1000-", so the
                        // server returns only the remaining bytes.
                        request.AddRange(localLen);
                        // A freshly opened stream sits at position 0, so seeking from Current
                        // lands at the end of the existing bytes and new data is appended.
                        fileStream.Seek(localLen, SeekOrigin.Current);
                    }
                }
                else
                {
                    fileStream = new FileStream(LocalUrl, FileMode.Create);
                }

                long contentLength;
                using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
                {
                    // For a range response this is the length of the remaining part, so readLength
                    // and percent cover only this response, not the whole file.
                    contentLength = response.ContentLength;

                    //Get response
                    using (Stream requestStream = response.GetResponseStream())
                    {
                        long readLength = 0;
                        byte[] data = new byte[FileBuffSize];
                        while (true)
                        {
                            // Cancellation is polled once per 4 KB chunk; the temp file is left on
                            // disk with whatever was written so far.
                            if (BCutHttp)
                            {
                                request.Abort();

                                requestStream.Dispose();
                                fileStream.Dispose();
                                if (OnDataComplete != null)
                                {
                                    OnDataComplete(false, "停止http链接", null);
                                }

                                WorkState = WorkState.Complete;
                                return;
                            }

                            int count = requestStream.Read(data, 0, data.Length);
                            // Read returns 0 only at end of stream, which is the only normal exit
                            // from this loop.
                            if (count == 0)
                            {
                                break;
                            }

                            fileStream.Write(data, 0, count);
                            readLength += count;

                            // Example: 2,048 of 8,192 bytes gives 25.
                            float percent = (float)readLength / contentLength * 100;

                            if (OnDataProcess != null)
                            {
                                OnDataProcess(percent, readLength, contentLength);
                            }
                        }

                        fileStream.Flush();
                        // The stream is flushed and closed before the rename below so the file
                        // handle is released first.
                        fileStream.Close();
                    }
                }

                // Stripping ".tmp" gives the final path, and the temp file is renamed to it
                // unless a file already sits there. The success message is the response length
                // as invariant text.
                if (LocalUrl.EndsWith(TmpName))
                {
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - TmpName.Length);
                }
                if (!File.Exists(LocalUrl))
                {
                    fileInfo.MoveTo(LocalUrl);
                }
                if (OnDataComplete != null)
                {
                    OnDataComplete(true, contentLength.ToString(CultureInfo.InvariantCulture), null);
                }
            }
            catch (Exception ex)
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
                // Restores LocalUrl to the final path before reporting and logging; the partial
                // temp file stays on disk.
                if (LocalUrl.EndsWith(TmpName))
                {
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - TmpName.Length);
                }
                if (OnDataComplete != null)
                {
                    OnDataComplete(false, "文件下载出现异常！", ex);
                }
                Log.Write(Log.LogType.Info, "下载失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex, "HttpDownload.DoWork");
            }

            WorkState = WorkState.Complete;
        }

        /// <summary>
        /// The request body could not be sent, so the request never reached AsynDownload: LocalUrl
        /// goes back to the final path and the failure is reported like one there.
        /// </summary>
        void BodyNotSent(Exception ex)
        {
            LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - TmpName.Length);
            if (OnDataComplete != null)
            {
                OnDataComplete(false, "文件下载出现异常！", ex);
            }
            WorkState = WorkState.Complete;
        }

        /// <summary>
        /// Entry point run by the pool: prepare, build the request, post RequestJson if present,
        /// then download.
        /// </summary>
        public override void DoWork()
        {
            FileInfo fileInfo;
            if (!Prepare(out fileInfo))
            {
                return;
            }

            // 设置参数
            HttpWebRequest request = WebRequest.Create(ServerUrl) as HttpWebRequest;
            SetHttpInfo(ref request);
            // Zero so a request with no body declares no content; it is replaced below when JSON
            // is sent.
            request.ContentLength = 0;

            // 传递json
            if (!string.IsNullOrEmpty(RequestJson))
            {
                try
                {
                byte[] jsonBytes = Encoding.UTF8.GetBytes(RequestJson);
                request.ContentLength = jsonBytes.Length;
                // The body is written and its stream closed before AsynDownload calls GetResponse.
                Stream reqStream = request.GetRequestStream();
                reqStream.Write(jsonBytes, 0, jsonBytes.Length);
                reqStream.Close();
                }
                catch (Exception ex)
                {
                    BodyNotSent(ex);
                    return;
                }
            }

            AsynDownload(request, fileInfo);
        }

        /// <summary>
        /// 云盘
        /// </summary>
        public void CloudDiskDoWork()
        {
            FileInfo fileInfo;
            if (!Prepare(out fileInfo))
            {
                return;
            }

            // 设置参数
            HttpWebRequest request = WebRequest.Create(ServerUrl) as HttpWebRequest;
            SetHttpInfo(ref request);
            request.ContentLength = 0;

            // 传递json
            try
            {
            byte[] jsonBytes = Encoding.UTF8.GetBytes(RequestJson);
            request.ContentLength = jsonBytes.Length;
            Stream reqStream = request.GetRequestStream();
            reqStream.Write(jsonBytes, 0, jsonBytes.Length);
            reqStream.Close();
            }
            catch (Exception ex)
            {
                BodyNotSent(ex);
                return;
            }
            AsynDownload(request, fileInfo);
        }



        /// <summary>
        /// Blocking variant that bypasses Check and Prepare. It writes directly to LocalUrl and
        /// resumes from any file already there, returning true once the stream ends. On an
        /// exception it logs, sets retVal to "error" and returns false. It never calls
        /// OnDataComplete or changes WorkState.
        /// </summary>
        public override bool SyncDoWork(out string retVal, out Exception ex)
        {
            retVal = "";
            ex = null;

            // 设置参数
            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;
            // URLs containing "winsorting.zip" in any letter case skip SetHttpInfo. Those requests
            // go out with HttpWebRequest defaults, such as the GET method and no injected headers
            // or proxy.
            if (!ServerUrl.ToLower().Contains("winsorting.zip"))
            {
                SetHttpInfo(ref request);
            }
            request.ContentLength = 0;
            FileStream fileStream = null;
            try
            {
                if (File.Exists(LocalUrl))
                {
                    // 设置参数
                    fileStream = File.OpenWrite(LocalUrl);
                    long localLen = fileStream.Length;
                    if (localLen > 0) // 不重新下载
                    {
                        request.AddRange(localLen);
                        fileStream.Seek(localLen, SeekOrigin.Current);
                    }
                }
                else // 下载，写文件
                {
                    fileStream = new FileStream(LocalUrl, FileMode.Create);
                }

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response != null)
                    {
                        var contentLength = response.ContentLength;

                        //Get response
                        using (Stream requestStream = response.GetResponseStream())
                        {
                            long readLength = 0;
                            var data = new byte[FileBuffSize];
                            while (true)
                            {
                                if (requestStream != null)
                                {
                                    int count = requestStream.Read(data, 0, data.Length);
                                    if (count == 0)
                                    {
                                        break;
                                    }

                                    fileStream.Write(data, 0, count);
                                    readLength += count;
                                }

                                float percent = (float)readLength / contentLength * 100;

                                if (OnDataProcess != null)
                                {
                                    OnDataProcess(percent, readLength, contentLength);
                                }
                            }
                            fileStream.Close();
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
                retVal = "error";
                ex = ex1;
                Log.Write(Log.LogType.Info, "下载失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex1, "HttpDownload.DoWork");
                return false;
            }

            return true;
        }



        /// <summary>
        /// Blocking download without a temp file or resume: FileMode.Create truncates LocalUrl and
        /// the whole body is written again. Check failures report through OnDataComplete; later
        /// failures are only logged, and WorkState ends Complete.
        /// </summary>
        public void SyncDownload()
        {
            if(BCheck && !Check())
            {
                return;
            }

            // 设置参数
            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;
            SetHttpInfo(ref request);
            request.ContentLength = 0;
            FileStream fileStream = null;
            try
            {
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    //Get Content Length

                    if (response != null)
                    {
                        var contentLength = response.ContentLength;

                        //Get response
                        using (Stream requestStream = response.GetResponseStream())
                        {
                            fileStream = new FileStream(LocalUrl, FileMode.Create);

                            long readLength = 0;
                            var data = new byte[FileBuffSize];
                            while (true)
                            {
                                // On cancel the request is aborted and the method returns with the
                                // file holding whatever was written so far.
                                if (BCutHttp)
                                {
                                    request.Abort();
                                    fileStream.Dispose();

                                    WorkState = WorkState.Complete;
                                    return;
                                }

                                if (requestStream != null)
                                {
                                    int count = requestStream.Read(data, 0, data.Length);
                                    if (count == 0)
                                    {
                                        break;
                                    }

                                    fileStream.Write(data, 0, count);
                                    readLength += count;
                                }

                                float percent = (float)readLength / contentLength * 100;

                                if (OnDataProcess != null)
                                {
                                    OnDataProcess(percent, readLength, contentLength);
                                }
                            }
                            fileStream.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (fileStream != null)
                {
                    fileStream.Dispose();
                }
                Log.Write(Log.LogType.Info, "下载失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex, "HttpDownload.DoWork");
            }

            WorkState = WorkState.Complete;
        }
    }
}
