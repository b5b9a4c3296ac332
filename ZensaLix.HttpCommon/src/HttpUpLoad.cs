/*
 * Sends a local file, or the part of it after a byte offset, to ServerUrl as one
 * multipart/form-data body. Text fields (unzip, dirType, fileName, isContinue, filemd5, fileSize
 * and an optional chunkPath) come before the file bytes. SetReq supplies the per-upload values,
 * then DoWork or SyncDoWork runs. Both build the body the same way: pick a boundary, let
 * SetHttpInfo put it in Content-Type, prefix it with "--", build the head with CreateFormStart and
 * set an exact ContentLength. They then stream the head, the file in buffers with progress, and
 * the tail, and read the UTF-8 reply. DoWork reports through OnDataComplete, while SyncDoWork
 * returns through out parameters.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using ZensaLix.Utils;

namespace ZensaLix.HttpCommon
{
    public class HttpUpLoad : HttpBase
    {
        public HttpUpLoad(WebHeaderCollection headers,IWebProxy webProxy)
            : base(headers,webProxy)
        {
            NetPriority = NetPriority.PriorityNormal;
            // HttpWebRequest.Timeout counts milliseconds, so once SetHttpInfo copies this value
            // the request may wait 30,000,000 ms, which is 500 minutes.
            Timeout = 30000 * 1000;
        }

        public override NetType GetNetType()
        {
            return NetType.HttpUpload;
        }

        /// <summary>
        /// Multipart boundary shared by the work methods, SetHttpInfo and CreateFormStart. It holds
        /// the bare boundary while SetHttpInfo writes Content-Type, then gets a "--" prefix and
        /// serves as the delimiter line inside the body, so those calls must run in that order.
        /// </summary>
        private string _strDateTimeTicks;

        /// <summary>
        /// Byte offset as text. The work methods parse it with Convert.ToInt32, skip that many
        /// bytes of the file and send only the rest; null, empty, zero or a negative number sends
        /// the whole file.
        /// </summary>
        private string chunkSize;

        /// <summary>
        /// Sent as its own form field only when non-empty.
        /// </summary>
        private string chunkPath;

        /// <summary>
        /// File name without directories, filled in by the work methods before CreateFormStart uses
        /// it as the filename attribute of the file part.
        /// </summary>
        private string _strFileName;

        /// <summary>
        /// Sent verbatim as the filemd5 field; this class neither computes nor compares it.
        /// </summary>
        private string fileMd5;

        /// <summary>
        /// Sent as the unzip field, "1" for true and "0" for false.
        /// </summary>
        private bool _unzip;

        /// <summary>
        /// Stores the per-upload values that CreateFormStart and the work methods read later, so
        /// call it before DoWork or SyncDoWork; the values stay until the next call. Leaving
        /// chunkSize and chunkPath null uploads the whole file with no chunkPath field.
        /// </summary>
        public void SetReq(bool unzip, string md5,string chunkSize=null,string chunkPath=null)
        {
            _unzip = unzip;
            fileMd5 = md5;
            this.chunkSize = chunkSize;
            this.chunkPath = chunkPath;
        }

        /// <summary>
        /// Checks run in order: network, ServerUrl, LocalUrl, then that the file exists. The first
        /// failure fires OnDataComplete with a JSON string whose serverResult.resultCode is -1,
        /// marks the work Complete and returns false. DoWork calls this only when BCheck is set,
        /// and SyncDoWork never calls it.
        /// </summary>
        protected override bool Check()
        {
            if (!NetworkHelper.NetworkAvailable)
            {
                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, @"{""serverResult"":{""resultCode"":""-1"",""resultMessage"":""本地网络不可用，请检查网络连接!""}}", null);
                WorkState = WorkState.Complete;
                return false;
            }
            if (string.IsNullOrEmpty(ServerUrl))
            {
                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, @"{""serverResult"":{""resultCode"":""-1"",""resultMessage"":""服务器地址为空!""}}", null);
                WorkState = WorkState.Complete;
                return false;
            }
            if (string.IsNullOrEmpty(LocalUrl))
            {
                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, @"{""serverResult"":{""resultCode"":""-1"",""resultMessage"":""本地文件路径为空!""}}", null);
                WorkState = WorkState.Complete;
                return false;
            }
            var fileInfo = new FileInfo(LocalUrl);
            if (!fileInfo.Exists)
            {
                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, @"{""serverResult"":{""resultCode"":""-1"",""resultMessage"":""文件上传请求出现异常!""}}", null);
                WorkState = WorkState.Complete;
                return false;
            }
            return true;
        }
        /// <summary>
        /// 设置web请求参数
        /// </summary>
        /// <param name="request"></param>
        protected override void SetHttpInfo(ref HttpWebRequest request)
        {
            //参数设置
            request.Headers = WebHeaders;

            request.Proxy = WebProxy;
            request.Timeout = Timeout;
            request.Accept = @" */*";
            request.Method = StrHttpMethod;
            request.AllowAutoRedirect = true;
            // With write buffering off, the body goes to the network as it is written, which
            // requires ContentLength to be set before GetRequestStream; this is why the work
            // methods compute the exact body length in advance.
            request.AllowWriteStreamBuffering = false;
            request.KeepAlive = true;
            request.UserAgent = " Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET4.0C; .NET4.0E; InfoPath.3)";
            // A new empty container on every call, so no cookies carry over from one upload to the
            // next.
            var mycookic = new CookieContainer();
            request.CookieContainer = mycookic;
            // The work methods call SetHttpInfo before adding the "--" prefix. As a result the
            // header carries the bare boundary, while the body's delimiter lines carry it with two
            // leading dashes, as multipart framing requires.
            request.ContentType = @"multipart/form-data; boundary=" + _strDateTimeTicks; //重要 设置请求资源为二进制流      
        }

        /// <summary>
        /// 创建web头部文件参数
        /// </summary>
        /// <param name="fileByteCount"></param>
        /// <returns></returns>
        private string CreateFormStart(long fileByteCount)
        {
            //头部信息  设置资源相关参数
            var sbHead = new StringBuilder();
            //解压前预览参数追加
            sbHead.Append(_strDateTimeTicks);
            // Each text part is a delimiter line, a Content-Disposition line, a blank line, the
            // value and a CRLF; the next delimiter follows directly.
            sbHead.Append("\r\nContent-Disposition: form-data; name=\"unzip\"");
            sbHead.Append("\r\n\r\n");
            sbHead.Append(_unzip ? "1" : "0");
            sbHead.Append("\r\n");
            sbHead.Append(_strDateTimeTicks);

            //文件夹目录参数为1（代表自主投屏的图片资源）
            sbHead.Append("\r\nContent-Disposition: form-data; name=\"dirType\"");
            sbHead.Append("\r\n\r\n");
            // dirType is always sent as 1.
            sbHead.Append("1");
            sbHead.Append("\r\n");
            sbHead.Append(_strDateTimeTicks);

            sbHead.Append("\r\nContent-Disposition: form-data; name=\"fileName\"");
            sbHead.Append("\r\n\r\n");
            // This field carries the full LocalUrl path, while the file part below carries only
            // the name held in _strFileName.
            sbHead.Append(LocalUrl);
            sbHead.Append("\r\n");
            sbHead.Append(_strDateTimeTicks);

            //断点续传参数
            sbHead.Append("\r\nContent-Disposition: form-data; name=\"isContinue\"");
            sbHead.Append("\r\n\r\n");
            // isContinue is always 1, also when the whole file is sent.
            sbHead.Append("1");
            sbHead.Append("\r\n");
            sbHead.Append(_strDateTimeTicks);

            sbHead.Append("\r\nContent-Disposition: form-data; name=\"filemd5\"");
            sbHead.Append("\r\n\r\n");
            sbHead.Append(fileMd5);
            sbHead.Append("\r\n");
            sbHead.Append(_strDateTimeTicks);

            sbHead.Append("\r\nContent-Disposition: form-data; name=\"fileSize\"");
            sbHead.Append("\r\n\r\n");
            // The number of bytes that will actually follow in the file part: for a 10,000-byte
            // file with offset 4000 this is 6000, not the full size.
            sbHead.Append(fileByteCount);
            sbHead.Append("\r\n");

            // Optional part, so the set of fields differs between uploads with and without a chunk
            // path.
            if (!string.IsNullOrEmpty(chunkPath))
            {
                sbHead.Append(_strDateTimeTicks);
                sbHead.Append("\r\nContent-Disposition: form-data; name=\"chunkPath\"");
                sbHead.Append("\r\n\r\n");
                sbHead.Append(chunkPath);
                sbHead.Append("\r\n");
            }

            //资源名称
            sbHead.Append(_strDateTimeTicks);
            // The file part comes last. Its raw bytes follow the blank line that ends this head,
            // and the closing delimiter written by the work method ends the body.
            sbHead.Append("\r\nContent-Disposition: form-data; name=\"fileItem\"; filename=\"");
            sbHead.Append(_strFileName);
            sbHead.Append("\"");
            sbHead.Append("\r\n");

            sbHead.Append("Content-Type: ");
            sbHead.Append("application/octet-stream");
            sbHead.Append("\r\n");
            sbHead.Append("\r\n");

            return sbHead.ToString();
        }

        /// <summary>
        /// 异步操作
        /// </summary>
        public override void DoWork()
        {
            // Validation is optional. With BCheck off, an empty URL or a missing file surfaces as
            // an exception thrown out of DoWork rather than as a reported result.
            if (BCheck)
            {
                if (!Check())
                    return;
            }
            int chunkSize = 0;
            // A value that is not an integer makes Convert.ToInt32 throw here, before any request
            // exists, and the exception leaves DoWork.
            if (!string.IsNullOrEmpty(this.chunkSize))
                chunkSize = Convert.ToInt32(this.chunkSize);

            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;

            // Opened outside the try blocks, so a missing or locked file throws out of DoWork.
            var fileStream = new FileStream(LocalUrl, FileMode.Open,
                                     FileAccess.Read);


            //文件大小
            var fileByteCount = fileStream.Length;
            if (chunkSize > 0)
            {
                // The stream was just opened at position 0, so seeking from Current skips exactly
                // chunkSize bytes. A 10,000-byte file with chunkSize 4000 starts reading at byte
                // 4000, and fileByteCount becomes 6000.
                fileStream.Seek(chunkSize, SeekOrigin.Current);
                fileByteCount = fileStream.Length - chunkSize;
            }
            //文件名
            _strFileName = Path.GetFileName(LocalUrl);
            //给请求体定义个分割符号
            _strDateTimeTicks = "-----------------------" + DateTime.Now.Ticks.ToString("x");

            // Must run before the "--" prefix below is added.
            SetHttpInfo(ref request);

            _strDateTimeTicks = "--" + _strDateTimeTicks;
            //资源前一段头部信息
            string startHead = CreateFormStart(fileByteCount);
            // ContentLength counts bytes, so the head is measured after UTF-8 encoding; non-ASCII
            // characters in a path or name take more than one byte each.
            var startHeadBytes = Encoding.UTF8.GetBytes(startHead);
            //资源后一段头部信息
            string endHead = "\r\n" + _strDateTimeTicks + "--\r\n";
            var endHeadBytes = Encoding.UTF8.GetBytes(endHead); //定义最后数据分隔线

            // Must equal the bytes written below exactly: for example, 700 head bytes plus 6000
            // file bytes plus 50 tail bytes gives 6750.
            request.ContentLength = startHeadBytes.Length + fileByteCount + endHeadBytes.Length; //这是关键，上传总大小的参数
     
            var trunk_size = FileBuffSize;
            var bufferbytes = new byte[trunk_size];

            try
            {
                // Opening the request stream connects to the server, and failures here land in the
                // request catch below.
                using (Stream myRequestStream = request.GetRequestStream())
                {//获得请求流 
                    long finishByteCount = 0;

                    myRequestStream.Write(startHeadBytes, 0, startHeadBytes.Length);//头部资源

                    while (true)
                    {
                        // Cancellation is checked before every buffer; aborting the request drops
                        // the partly sent body.
                        if (BCutHttp)
                        {
                            fileStream.Close();
                            request.Abort();
                            if (OnDataComplete != null)
                                OnDataComplete.Invoke(false, @"{""serverResult"":{""resultCode"":""-1"",""resultMessage"":""停止http链接""}}", null);
                            WorkState = WorkState.Complete;
                            return;
                        }
                        int contentSize = fileStream.Read(bufferbytes, 0, bufferbytes.Length);
                        // Read returns 0 only at or past end of file, which also ends the loop at
                        // once when the offset already reaches the end.
                        if (contentSize == 0)
                            break; //已经读完整个文件
                        myRequestStream.Write(bufferbytes, 0, contentSize);//写入请求资源

                        finishByteCount += contentSize;
                        //监控进度
                        var percent = finishByteCount * 1.0f * 100 / fileByteCount;//进度

                        if (OnDataProcess != null)
                            OnDataProcess.Invoke(percent, finishByteCount, fileByteCount);
                    }

                    // With buffering off, the stream must receive exactly ContentLength bytes
                    // before it is disposed, so the tail completes that count.
                    myRequestStream.Write(endHeadBytes, 0, endHeadBytes.Length);//尾部资源

                }
            }
            catch (Exception ex)
            {
                // Any failure while connecting or writing is reported as a request error together
                // with the exception, and is logged with both paths.
                fileStream.Close();
                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, @"{""serverResult"":{""resultCode"":""-1"",""resultMessage"":""文件上传请求出现异常""}}", ex);
                WorkState = WorkState.Complete;
                Log.Write(Log.LogType.Error, "上传请求失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex, "HttpUpload.DoWork");
                return;
            }
            fileStream.Close();
            //网络请求

            //发送数据
            string returnMsg;
            try
            {
                // A second cancellation check, after the whole body is sent and before waiting for
                // the reply.
                if (BCutHttp)
                {
                    request.Abort();
                    if (OnDataComplete != null)
                        OnDataComplete.Invoke(false, @"{""serverResult"":{""resultCode"":""-1"",""resultMessage"":""停止http链接""}}", null);
                    WorkState = WorkState.Complete;
                    return;
                }
                // GetResponse throws WebException for error status codes as well as transport
                // failures, so those reach the response catch instead of the success callback.
                using (var response = request.GetResponse() as HttpWebResponse)
                {//获得资源服务器返回流
                    using (var myResponseStream = response.GetResponseStream())
                    {//创建读取流 
                        using (var myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8))
                        {
                            returnMsg = myStreamReader.ReadToEnd();
                            myStreamReader.Close();
                        }
                        // The raw reply text is passed on with success true; interpreting its
                        // content is left to the handler.
                        if (OnDataComplete != null)
                            OnDataComplete.Invoke(true, returnMsg, null);
                    }
                }
            }
            catch (Exception ex)
            {
                if (OnDataComplete != null)
                    OnDataComplete.Invoke(false, @"{""serverResult"":{""resultCode"":""-1"",""resultMessage"":""文件上传响应出现异常！""}}", ex);
                Log.Write(Log.LogType.Error, "上传响应失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex, "HttpUpload.DoWork");
            }
            
            // Reached after a reply or a response failure; the earlier exits set Complete
            // themselves.
            WorkState = WorkState.Complete;

        }

        public override bool SyncDoWork(out string returnMsg, out Exception ex)
        {
            // Runs the same upload as DoWork but skips Check and never polls BCutHttp. Failures
            // return false with the exception in ex, and returnMsg stays empty unless a reply was
            // read.
            returnMsg = "";
            ex = null;
            int chunkSize = 0;
            if (!string.IsNullOrEmpty(this.chunkSize))
                chunkSize = Convert.ToInt32(this.chunkSize);

            // An empty ServerUrl, a missing file or a non-integer chunkSize throws before the try
            // blocks and leaves this method as an exception.
            var request = WebRequest.Create(ServerUrl) as HttpWebRequest;

            var fileStream = new FileStream(LocalUrl, FileMode.Open,
                                     FileAccess.Read);


            //文件大小
            var fileByteCount = fileStream.Length;
            if (chunkSize > 0)
            {
                fileStream.Seek(chunkSize, SeekOrigin.Current);
                fileByteCount = fileStream.Length - chunkSize;
            }
            //文件名
            _strFileName = Path.GetFileName(LocalUrl);
            //给请求体定义个分割符号
            _strDateTimeTicks = "-----------------------" + DateTime.Now.Ticks.ToString("x");

            SetHttpInfo(ref request);

            _strDateTimeTicks = "--" + _strDateTimeTicks;
            //资源前一段头部信息
            var startHead = CreateFormStart(fileByteCount);
            var startHeadBytes = Encoding.UTF8.GetBytes(startHead);
            //资源后一段头部信息
            var endHead = "\r\n" + _strDateTimeTicks + "--\r\n";
            var endHeadBytes = Encoding.UTF8.GetBytes(endHead); //定义最后数据分隔线

            request.ContentLength = startHeadBytes.Length + fileByteCount + endHeadBytes.Length; //这是关键，上传总大小的参数

            var trunk_size = FileBuffSize;
            var bufferbytes = new byte[trunk_size];

            try
            {
                using (Stream myRequestStream = request.GetRequestStream())
                {//获得请求流 
                    long finishByteCount = 0;

                    myRequestStream.Write(startHeadBytes, 0, startHeadBytes.Length); //头部资源
                    while (true)
                    {
                        int contentSize = fileStream.Read(bufferbytes, 0, bufferbytes.Length);
                        if (contentSize == 0)
                            break; //已经读完整个文件
                        myRequestStream.Write(bufferbytes, 0, contentSize);//写入请求资源

                        finishByteCount += contentSize;
                        //监控进度
                        var percent = finishByteCount * 1.0f * 100 / fileByteCount;//进度

                        if (OnDataProcess != null)
                            OnDataProcess.Invoke(percent, finishByteCount, fileByteCount);
                    }

                    myRequestStream.Write(endHeadBytes, 0, endHeadBytes.Length);//尾部资源
                    // On success the file is closed here inside the using block; on failure the
                    // catch closes it.
                    fileStream.Close();

                }
            }
            catch (Exception ex1)
            {
                fileStream.Close();
                Log.Write(Log.LogType.Error, "上传请求失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex1, "HttpUpload.DoWork");
                ex = ex1;
                return false;
            }
            //网络请求

            //发送数据
            try
            {
                using (var response = request.GetResponse() as HttpWebResponse)
                {//获得资源服务器返回流
                    using (var myResponseStream = response.GetResponseStream())
                    {//创建读取流 
                        using (var myStreamReader = new StreamReader(myResponseStream, Encoding.UTF8))
                        {
                            returnMsg = myStreamReader.ReadToEnd();
                            myStreamReader.Close();
                        }

                        // Success means a reply arrived; its content is not inspected.
                        return true;
                    }
                }
            }
            catch (Exception ex1)
            {
                Log.Write(Log.LogType.Error, "上传响应失败", "localUrl:" + LocalUrl + "  serurl:" + ServerUrl + "   " + ex1, "HttpUpload.DoWork");
                ex = ex1;
                return false;
            }

        }
    }
}
