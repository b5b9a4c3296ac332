/*
 * Downloads ServerUrl into LocalUrl through a temporary file named LocalUrl plus ".tmp". When that
 * file already exists, the download resumes from its length by asking the server for the remaining
 * byte range. Data is appended in FileBuffSize pieces with progress reports. LocalUrl is switched
 * to the temporary path during the run and stripped back afterwards. After a finished download the
 * temporary file is moved to the final path when no file exists there yet; in DoWork this step
 * sits inside the check for a completion handler. SyncDoWork returns the same outcome through out
 * parameters.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using ZensaLix.Utils;

namespace ZensaLix.HttpCommon
{
    public class HttpWebDownload : HttpBase
    {
        public HttpWebDownload(WebHeaderCollection headers,IWebProxy webProxy)
            : base(headers,webProxy)
        {
            NetPriority = NetPriority.PriorityNormal;
            Timeout = 30000;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpWebDownload;
        }

        /// <summary>
        /// Returns true unconditionally; DoWork makes its own network check instead.
        /// </summary>
        protected override bool Check()
        {
            return true;
        }

        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            request.UserAgent = @"Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; WOW64; Trident/6.0)";
            request.Accept = @"text/html, application/xhtml+xml, */*";
            request.Proxy = WebProxy;
            request.AllowAutoRedirect = true;
            request.KeepAlive = true;
        }

        public override void DoWork()
        {
            // All writes go to this temporary path; the final path is filled only by the move at
            // the end.
            var tmpUrl = LocalUrl + ".tmp";
            // This check runs regardless of BCheck.
            if (!NetworkHelper.NetworkAvailable)
            {
                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, "本地网络不可用，请检查网络连接", null);
                WorkState = WorkState.Complete;

                return;
            }

            // When FileUtils.IsEmploy reports true for the temp path, the run ends at once with
            // the stop message, before anything is opened.
            if (FileUtils.IsEmploy(tmpUrl))
            {
                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, "停止http链接", null);
                WorkState = WorkState.Complete;
                return;
            }

            var finfo = new FileInfo(tmpUrl);
            // From here on LocalUrl names the temp file; the success and failure paths below strip
            // the suffix again.
            LocalUrl = tmpUrl;

            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;
            SetHttpInfo(ref request);
            // The request carries no body.
            request.ContentLength = 0;

            FileStream fobj = null;
            try
            {
                long ct = 0;
                // Resume case: the existing temp file's length is the offset. A 3000-byte temp
                // file sends a Range header asking for bytes from 3000 onward and appends at
                // position 3000, while an empty temp file starts over without a range.
                if (finfo.Exists)
                {
                    fobj = File.OpenWrite(LocalUrl);
                    var offset = fobj.Length;

                    if (offset > 0)
                    {
                        request.AddRange(offset);
                        fobj.Seek(offset, SeekOrigin.Current);
                    }
                }
                else
                {
                    // FileMode.Create starts a new, empty temp file.
                    fobj = new FileStream(LocalUrl, FileMode.Create);
                }
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    // Length of this response only, so after a resume it counts the remaining
                    // bytes; it is -1 when the server sends no length.
                    ct = response.ContentLength;
                    using (var responseStream = response.GetResponseStream())
                    {
                        // IsEmploy is checked again on the temp path after the response arrives; a
                        // true result ends the run with the stop message. The own stream is released
                        // for the check and reopened at the file's end afterwards.
                        fobj.Dispose();
                        if (FileUtils.IsEmploy(LocalUrl))
                        {
                            if (OnDataComplete != null)
                                OnDataComplete.Invoke(false, "停止http链接", null);
                            WorkState = WorkState.Complete;
                            return;
                        }
                        fobj = File.OpenWrite(LocalUrl);
                        fobj.Seek(0, SeekOrigin.End);

                        long sz = 0;
                        var bytes = new byte[FileBuffSize];
                        while (true)
                        {
                            // Cancellation is polled before each read, and the request, response
                            // stream and file are released before reporting.
                            if (BCutHttp)
                            {
                                request.Abort();
                                responseStream.Dispose();
                                fobj.Dispose();
                                if (LocalUrl.EndsWith(".tmp"))
                                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);
                                if (OnDataComplete != null)
                                    OnDataComplete.Invoke(false, "停止http链接", null);
                                WorkState = WorkState.Complete;
                                return;
                            }
                            var readSz = responseStream.Read(bytes, 0, bytes.Length);
                            if (readSz == 0)
                                break;

                            fobj.Write(bytes, 0, readSz);
                            sz += readSz;
                            // Percent of this response: 1000 of 4000 bytes gives 25, and an
                            // unknown length keeps it at 0.
                            var percent = ct <= 0 ? 0f : (sz * 1.0f / ct) * 100;

                            if (OnDataProcess != null)
                                OnDataProcess.Invoke(percent, sz, ct);
                        }
                        // Flushed and closed before the move below.
                        fobj.Flush();
                        fobj.Close();
                    }
                }
                if (LocalUrl.EndsWith(".tmp"))
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);

                // The temp file is moved only when nothing exists at the final path yet.
                if (!File.Exists(LocalUrl))
                    finfo.MoveTo(LocalUrl);

                if (OnDataComplete != null)
                {
                    // The success message is the response length as invariant text, for example
                    // "4000".
                    OnDataComplete.Invoke(true, ct.ToString(CultureInfo.InvariantCulture), null);
                }
            }
            catch (Exception ex)
            {
                if (fobj != null)
                    fobj.Dispose();
                // Restores the original LocalUrl so a later run derives the same temp path instead
                // of adding a second suffix; the partial temp file is kept for resuming.
                if (LocalUrl.EndsWith(".tmp"))
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);

                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, "文件下载出现异常！", ex);
                Log.Write(Log.LogType.Error, "下载失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex, "HttpWebDownload.DoWork");
            }
            WorkState = WorkState.Complete;
        }


        public override bool SyncDoWork(out string retVal, out Exception ex)
        {
            // Performs the same download as DoWork but without the network check or cancellation
            // polling. The temp file is opened before the try, so failures while opening it throw
            // out of this method.
            retVal = "";
            ex = null;
            var tmpUrl = LocalUrl + ".tmp";
            if (FileUtils.IsEmploy(tmpUrl))
            {
                // A true IsEmploy result returns false with this fixed text.
                retVal = "file is downloading";
                return false;
            }

            var finfo = new FileInfo(tmpUrl);
            LocalUrl = tmpUrl;

            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;
            SetHttpInfo(ref request);
            request.ContentLength = 0;
            FileStream fobj = null;
            if (finfo.Exists)
            {
                fobj = File.OpenWrite(LocalUrl);
                var offset = fobj.Length;

                if (offset > 0)
                {
                    request.AddRange(offset);
                    fobj.Seek(offset, SeekOrigin.Current);
                }
            }
            else
            {
                fobj = new FileStream(LocalUrl, FileMode.Create);
            }
            try
            {
                long ct;
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    ct = response.ContentLength;
                    using (var responseStream = response.GetResponseStream())
                    {
                        long sz = 0;
                        var bytes = new byte[FileBuffSize];
                        while (true)
                        {
                            var readSz = responseStream.Read(bytes, 0, bytes.Length);
                            if (readSz == 0)
                                break;

                            fobj.Write(bytes, 0, readSz);
                            sz += readSz;

                            var percent = ct <= 0 ? 0f : (sz * 1.0f / ct) * 100;

                            if (OnDataProcess != null)
                                OnDataProcess.Invoke(percent, sz, ct);
                        }
                        fobj.Flush();
                        fobj.Close();
                    }
                }
                if (LocalUrl.EndsWith(".tmp"))
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);

                if (!File.Exists(LocalUrl))
                    finfo.MoveTo(LocalUrl);

                // Returns the response length as invariant text.
                retVal = ct.ToString(CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception ex1)
            {
                fobj.Dispose();
                // Restores the original LocalUrl, as DoWork does on failure.
                if (LocalUrl.EndsWith(".tmp"))
                    LocalUrl = LocalUrl.Substring(0, LocalUrl.Length - ".tmp".Length);

                Log.Write(Log.LogType.Error, "下载失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex1, "HttpWebDownload.DoWork");
                ex = ex1;
                return false;
            }
        }
    }
}
