/*
 * Downloads an info board picture over FTP to local storage and reports the saved file path. A
 * caller constructs it with the board code, optionally sets FtpFileDownloadHandler, and awaits
 * QueryInfoboardFtpInfo. That method asks WebserviceUtils for the picture URL and accepts only
 * addresses that begin with "ftp". It then copies the FTP response stream into a file under
 * /sdcard/cn_pics/ and raises the handler with the file path. A loading dialog stays visible while
 * the download runs.
 */
using Acr.UserDialogs;
using Android.Content;
using Android.Widget;
using GalveVo.Droid;
using GalveVo.Models;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace GalveVo.Droid
{
    /// <summary>
    /// ftp文件下载帮助类
    /// </summary>
    public class FtpRequestHelper : Java.Lang.Object
    {
        /// <summary>
        /// 用于文件下载的FTP请求
        /// </summary>
        private FtpWebRequest _ftpRequest = null;

        /// <summary>
        /// Board code sent to the web service to look up the picture URL; set by the constructor.
        /// </summary>
        public string InfoBoardCode { get; set; }

        //用于通知UI线程,下载已完成
        public EventHandler<string> FtpFileDownloadHandler;

        public FtpRequestHelper(string code)
        {
            InfoBoardCode = code;
        }

        /// <summary>
        /// 查询信息板图片的下载地址,并将图片下载到本地
        /// </summary>
        public async Task QueryInfoboardFtpInfo()
        {
            // Uses the InfoBoardDetail business type for the URL lookup.
            var client = new WebserviceUtils(BusinessType.BusinessType_InfoBoardDetail);
            var ftpurl = await client.GetInfoboardPictureURL(InfoBoardCode);
                //当连接有效时才进行下载
                if (ftpurl != null)
                {
                    if (!ftpurl.StartsWith("ftp"))
                    {
                        Toast.MakeText(Forms.Context,"返回地址有误",ToastLength.Short).Show();
                        return;
                    }

                    //将系统接收到的字符串连接返回的文件保存到本地
                    if (!System.IO.Directory.Exists("/sdcard/cn_pics/"))
                    {
                        System.IO.Directory.CreateDirectory("/sdcard/cn_pics/");
                    }
                    var filepath1 = System.IO.Path.Combine("/sdcard/cn_pics/" + System.IO.Path.GetFileName(ftpurl));
                    Device.BeginInvokeOnMainThread(() => {
                        UserDialogs.Instance.ShowLoading("加载图片中...");
                    });
                    // Each call replaces the request stored in the _ftpRequest field.
                    _ftpRequest = (FtpWebRequest)WebRequest.Create(ftpurl);
                    _ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;

                    // Binary mode keeps image bytes unchanged, passive mode has the client open
                    // the data connection, and the timeout limits GetResponse to 10000 ms.
                    _ftpRequest.UseBinary = true;
                    _ftpRequest.UsePassive = true;
                    _ftpRequest.Timeout = 10000;

                    try
                    {
                        // GetResponse blocks the running thread until the server answers or the
                        // timeout passes; a failure here or in the copy goes to the catch.
                        using (var response = (FtpWebResponse)_ftpRequest.GetResponse())
                        {

                            using (var f = new System.IO.FileStream(filepath1, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                            {
                                //指定一个缓冲区
                                int bufferSize = 1024;
                                var bytes = new byte[bufferSize];
                                //循环将流写入到文件中去
                                int read = 0;
                                var reader = response.GetResponseStream();
                                // Copies in 1024-byte chunks until Read returns 0; each write uses
                                // only the count actually read, so a short last chunk is written
                                // correctly.
                                while ((read = reader.Read(bytes, 0, bufferSize)) > 0)
                                {
                                    f.Write(bytes, 0, read);
                                }
                                reader.Close();
                                f.Close();

                                Device.BeginInvokeOnMainThread(() => {
                                    UserDialogs.Instance.HideLoading();
                                });
                                // Raised after both streams are closed, so the file is complete.
                                // It is invoked directly, not through the main thread, so handlers
                                // that touch the UI must marshal themselves.
                                if (FtpFileDownloadHandler != null)
                                {
                                    FtpFileDownloadHandler(this, filepath1);
                                }
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        // On any failure the handler is not raised, so subscribers receive no
                        // path.
                        UserDialogs.Instance.ShowError("加载失败",1);
                    }
                }
        }
    }
}
