// Stand-in for the attendance web service that FingerClient calls: the real service can't be had here.
// A small working replacement on 127.0.0.1 (port 8018, that of the client's Config.ini, or the first argument).
// Accounts come from accounts.txt beside this program (read at start), one a line: login,password,user id,company name,
// attendance admin (1 or 0). Attendance records are appended to records.txt there and printed; the
// recognition data of the last upload is kept in fingerdata.txt there.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace FingerClient
{
    static class AttendanceService
    {
        static readonly string dir = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string[][] accounts = File.ReadAllLines(Path.Combine(dir, "accounts.txt")).Select(line => line.Split(',')).ToArray();

        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + (args.Length > 0 ? args[0] : "8018") + "/");
            listener.Start();
            Console.WriteLine("listening on " + listener.Prefixes.First());
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string body;
                using (StreamReader sr = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = WebUtility.HtmlDecode(sr.ReadToEnd());
                }
                byte[] reply = Encoding.UTF8.GetBytes(WebUtility.HtmlEncode(Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, body)));
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
        }

        static string Answer(string path, NameValueCollection query, string body)
        {
            if (query["sign"] != Md5("YOUR_SIGN_PREFIX" + DateTime.Now.ToString("yyyy-MM-dd") + "YOUR_SIGN_SUFFIX")) return "-3";
            string data = Path.Combine(dir, "fingerdata.txt");
            switch (path)
            {
                case "/getid":
                    string[] account = accounts.FirstOrDefault(a => a[0] == query["loginname"]);
                    if (account == null) return "-2";
                    if (Md5(account[1]) != query["pwd"]) return "-1";
                    return account[4] == "1" ? account[2] + "," + account[3] : "0";
                case "/post":
                    string[] fields = new[] { "staffid", "type", "posttime" }.Select(name => CEnCode.StrDecode(query[name] ?? "")).ToArray();
                    if (fields.Any(value => value == "" || value == "-1")) return "0";
                    string record = string.Join(",", fields);
                    File.AppendAllText(Path.Combine(dir, "records.txt"), record + "\n");
                    Console.WriteLine("record: " + record);
                    return "1";
                case "/upload":
                    File.WriteAllText(data, body);
                    return "1";
                case "/download":
                    string userid = CEnCode.StrDecode(query["userid"] ?? "");
                    if (!accounts.Any(a => a[2] == userid)) return "0";
                    return File.Exists(data) ? File.ReadAllText(data) : "";
            }
            return "0";
        }

        static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}
