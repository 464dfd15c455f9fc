/*
 * Talks to the remote attendance service over HTTP and keeps local settings in Config.ini in the
 * program folder. Each public Do method reads its endpoint from the ini file and builds a daily
 * signature by MD5-hashing a fixed prefix, today's date and a fixed suffix. It then appends a
 * query string to the URL and hands the request to SendAndGetInterfaceData. That method POSTs a
 * body and returns the response text, or an empty string on a network error. The Get and Set
 * helpers read and write keys in the Base section, and SetUserID also updates the shared
 * SystemPublic values.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Windows.Forms;
using DotNetSpeech;

namespace FingerClient
{
    /// <summary>
    /// 接口处理
    /// </summary>
    public static class CInterface
    {
        /// <summary>
        /// 像远程提交数据并接收返回码
        /// </summary>
        /// <param name="strInterfaceUrl"></param>
        /// <param name="strDataXml"></param>
        /// <returns></returns>
        static private string SendAndGetInterfaceData(string strInterfaceUrl, string strDataXml)
        {
            // Posts strDataXml as an HTML-encoded UTF-8 body and returns the HTML-decoded response
            // text; callers read an empty result as a network failure.
            string strReturn = "";
            Encoding EC = Encoding.GetEncoding("utf-8");
            HttpWebRequest wbRequest = (HttpWebRequest)WebRequest.Create(strInterfaceUrl);
            // Limits each read or write on the connection to 6000 ms; a timeout surfaces as a
            // WebException and so produces an empty string.
            wbRequest.ReadWriteTimeout = 6000;

            byte[] byteArray = EC.GetBytes(HttpUtility.HtmlEncode(strDataXml)); //转化
            wbRequest.Method = "POST";
            wbRequest.ContentType = "application/x-www-form-urlencoded";
            wbRequest.ContentLength = byteArray.Length;
            HttpWebResponse response = null;
            StreamReader sr = null;
            try
            {
                using (Stream newStream = wbRequest.GetRequestStream())
                {
                    newStream.Write(byteArray, 0, byteArray.Length);    //写入参数
                }
                response = (HttpWebResponse)wbRequest.GetResponse();
                sr = new StreamReader(response.GetResponseStream(), EC);
                strReturn = HttpUtility.HtmlDecode(sr.ReadToEnd());
            }
            catch (WebException)
            {
                // Only WebException is caught; any other exception thrown inside the try reaches
                // the caller.
                strReturn = ""; //网络错误
            }
            finally
            {
                // Closing the reader and then the response releases the connection even after an
                // error.
                if (sr != null) sr.Close();
                if (response != null) response.Close();
            }
            return strReturn;
        }
        /// <summary>
        /// 考勤记录上传
        /// </summary>
        /// <param name="staffid">人员ID</param>
        /// <param name="type">考勤类型</param>
        /// <param name="posttime">考勤时间</param>
        /// <returns></returns>
        static public string DoPostUrl(string staffid, string type, string posttime)
        {
            //返回值
            string strContent = "";
            //返回链接
            string strQuery = "";
            //获取接收数据网络地址
            string url = GetPostUrl();
            //站点信息串生成
            string sign = "YOUR_SIGN_PREFIX" + DateTime.Now.ToString("yyyy-MM-dd") + "YOUR_SIGN_SUFFIX";
            // The signature depends on the local date in yyyy-MM-dd form, so it changes each day
            // and matches the server only if the client clock shows the same day; the hash is
            // lower-case hex.
            sign = FormsAuthentication.HashPasswordForStoringInConfigFile(sign, "MD5").ToLower();
            // Each value goes through CEnCode.StrEncode, so a value that is blank or longer than
            // 20 characters is sent as an empty parameter.
            strQuery = "sign=" + sign + "&staffid=" + CEnCode.StrEncode(staffid) + "&type=" + CEnCode.StrEncode(type) + "&posttime="+CEnCode.StrEncode(posttime);
            // The same query string travels both in the URL and as the POST body.
            url = url + "?" + strQuery;
            //发送并接收返回数据
            strContent = SendAndGetInterfaceData(url,strQuery);

            return strContent;
        }  
        /// <summary>
        /// 下载指纹数据
        /// </summary>
        /// <returns></returns>
        static public string DoDownLoadUrl()
        {
            //返回值
            string strContent = "";
            //返回链接
            string strQuery = "";
            //获取接收数据网络地址
            string url = GetDownLoadUrl();
            // The user ID comes from Config.ini, so it has to be stored through SetUserID before
            // this request can name a company.
            string userid = GetUserID();
            //站点信息串生成
            string sign = "YOUR_SIGN_PREFIX" + DateTime.Now.ToString("yyyy-MM-dd") + "YOUR_SIGN_SUFFIX";
            sign = FormsAuthentication.HashPasswordForStoringInConfigFile(sign, "MD5").ToLower();
            strQuery = "sign=" + sign + "&userid=" + CEnCode.StrEncode(userid);
            url = url + "?" + strQuery;
            //发送并接收返回数据
            strContent = SendAndGetInterfaceData(url, strQuery);
            return strContent;
        }
        /// <summary>
        /// 发送识别数据
        /// </summary>
        /// <param name="strData"></param>
        /// <returns></returns>
        static public string DoUpLoadUrl(string strData)
        {
            //返回值
            string strContent = "";
            //返回链接
            string strQuery = "";
            //获取接收数据网络地址
            string url = GetUpLoadUrl();
            //站点信息串生成
            string sign = "YOUR_SIGN_PREFIX" + DateTime.Now.ToString("yyyy-MM-dd") + "YOUR_SIGN_SUFFIX";
            sign = FormsAuthentication.HashPasswordForStoringInConfigFile(sign, "MD5").ToLower();
            // Only the signature is put in the URL; the caller's data becomes the body, changed
            // only by the HTML encoding in SendAndGetInterfaceData.
            strQuery = "sign=" + sign;
            url = url + "?" + strQuery;
            //发送并接收返回数据
            strContent = SendAndGetInterfaceData(url, strData);
            return strContent;
        }

        /// <summary>
        /// Asks the server for the company behind an administrator login. The password is sent only
        /// as its lower-case MD5 hex hash, and the login name is URL-encoded. FrmInitData reads the
        /// reply as either a status code or a comma-separated ID and company name.
        /// </summary>
        static public string DoGetIDUrl(string loginname,string pwd)
        {
            //返回值
            string strContent = "";
            //返回链接
            string strQuery = "";
            //获取接收数据网络地址
            string url = GetIDUrl();
            //站点信息串生成
            string sign = "YOUR_SIGN_PREFIX" + DateTime.Now.ToString("yyyy-MM-dd") + "YOUR_SIGN_SUFFIX";
            sign = FormsAuthentication.HashPasswordForStoringInConfigFile(sign, "MD5").ToLower();
            string strPwd = FormsAuthentication.HashPasswordForStoringInConfigFile(pwd, "MD5").ToLower();
            strQuery = "sign=" + sign + "&loginname=" + HttpUtility.UrlEncode(loginname) + "&pwd=" + strPwd;
            url = url + "?" + strQuery;
            //发送并接收返回数据
            strContent = SendAndGetInterfaceData(url, strQuery);
            return strContent;
        }
        /// <summary>
        /// 读取配置中的用户ID
        /// </summary>
        /// <returns></returns>
        static public string GetUserID()
        {
            // Each getter opens Config.ini in the program folder and reads one key from the Base
            // section; nothing is cached, so edits to the file show up on the next call.
            string strFileName=Application.StartupPath + "\\Config.ini";
            IniFile ini=new IniFile(strFileName);
            string strID = ini.IniReadValue("Base", "UserID");
            return strID;
        }

        /// <summary>
        /// Returns the CorpName value that SetUserID stores.
        /// </summary>
        static public string GetUserName()
        {
            string strFileName = Application.StartupPath + "\\Config.ini";
            IniFile ini = new IniFile(strFileName);
            string strName = ini.IniReadValue("Base", "CorpName");
            return strName;
        }
        /// <summary>
        /// 获取连接数据
        /// </summary>
        /// <returns></returns>
        static public string GetPostUrl()
        {
            string strFileName = Application.StartupPath + "\\Config.ini";
            IniFile ini = new IniFile(strFileName);
            string strURL = ini.IniReadValue("Base", "PostUrl");
            return strURL;
        }

        static public string GetDownLoadUrl()
        {
            string strFileName = Application.StartupPath + "\\Config.ini";
            IniFile ini = new IniFile(strFileName);
            string strURL = ini.IniReadValue("Base", "DownLoadUrl");
            return strURL;
        }

        static public string GetUpLoadUrl()
        {
            string strFileName = Application.StartupPath + "\\Config.ini";
            IniFile ini = new IniFile(strFileName);
            string strURL = ini.IniReadValue("Base", "UpLoadUrl");
            return strURL;
        }

        static public string GetIDUrl()
        {
            string strFileName = Application.StartupPath + "\\Config.ini";
            IniFile ini = new IniFile(strFileName);
            string strURL = ini.IniReadValue("Base", "GetIDUrl");
            return strURL;
        }

        static public string GetAutoRun()
        {
            string strFileName = Application.StartupPath + "\\Config.ini";
            IniFile ini = new IniFile(strFileName);
            string state = ini.IniReadValue("Base", "IsAutoRun");
            return state;
        }

        /// <summary>
        /// Stores the flag text as given; FrmInitData writes "1" or "0" and treats only "1" as
        /// enabled.
        /// </summary>
        static public void SetAutoRun(string state)
        {
            string strFileName = Application.StartupPath + "\\Config.ini";
            IniFile ini = new IniFile(strFileName);
            ini.IniWriteValue("Base", "IsAutoRun", state);
        }

        /// <summary>
        /// Expects msg in the form "ID,CompanyName"; for example "12,Name" stores UserID 12 and
        /// CorpName Name.
        /// </summary>
        static public void SetUserID(string msg)
        {
            string strFileName = Application.StartupPath + "\\Config.ini";
            IniFile ini = new IniFile(strFileName);
            // Without a comma, the [1] index throws; any text after a second comma is dropped.
            string strUserID = msg.Split(',')[0];
            string strCorpName = msg.Split(',')[1];
            ini.IniWriteValue("Base", "UserID", strUserID);
            ini.IniWriteValue("Base", "CorpName", strCorpName); 
            // The ini writes run before int.Parse, so a non-numeric ID is already written to the
            // file when the FormatException is thrown; SystemPublic is updated only when parsing
            // succeeds.
            SystemPublic.UserID = int.Parse(strUserID);
            SystemPublic.CorpName = strCorpName;
        }
         /// <summary>
        /// 语音播报功能
        /// </summary>
        /// <param name="strSpeak"></param>
        static public void DoSpeak(string strSpeak)
        {
            //设置播报格式
            SpeechVoiceSpeakFlags SpFlags = SpeechVoiceSpeakFlags.SVSFlagsAsync;
            //初始化播报程序
            SpVoice Voice = new SpVoiceClass();
            //播报文字
            Voice.Speak(strSpeak, SpFlags);
        }
    }
}
