// Stand-in for the face-scan web service (/facerecog/*.php, /Campaign/qrscanchkthinapi.php) and for a network
// door lock (POST /), so that facefunctions can run here. Its account is in data.json beside it; registered faces
// and lock states live in memory. Recognition is a plain stand-in: a face matches when its image bytes are the same.
using System.Net;
using System.Text;
using FaceRecognition;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static FaceRecognition.faceapis;

namespace FaceService
{
    public class data
    {
        public string email, pass;
        public string[] emails, campaigns;
        public string[,] locks;
        public Dictionary<string, getidresponse> qr;
    }

    public class server
    {
        readonly HttpListener listener = new HttpListener();
        readonly data account = JsonConvert.DeserializeObject<data>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        readonly List<getregisterrequest> faces = new List<getregisterrequest>();
        readonly Dictionary<string, string> switches = new Dictionary<string, string>();

        public server(string address)
        {
            listener.Prefixes.Add(address);
            listener.Start();
            new Thread(() => { while (true) serve(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        static string decode(string b64) => Encoding.UTF8.GetString(Convert.FromBase64String(b64));

        void serve(HttpListenerContext ctx)
        {
            string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
            string path = ctx.Request.Url.AbsolutePath;
            object answer;
            try
            {
                string json = path.EndsWith("/facescanchkb64api.php") ? body
                    : path.EndsWith("/faceaaddregapi2.php") ? decode(body)
                    : decode((string)JObject.Parse(body)["data_arr"]);
                answer = path == "/" ? putlock(JObject.Parse(json)) : service(path, json);
            }
            catch (Exception e)
            {
                answer = new getregisterresponse1 { status = "error", errcode = "bad request: " + e.Message };
            }
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        object putlock(JObject req)
        {
            string id = (string)req["deviceid"];
            switches[id] = (string)req["data"]["switch"];
            return new JObject { ["deviceid"] = id, ["switch"] = switches[id] };
        }

        object service(string path, string json)
        {
            getidcampaignrequest req = JsonConvert.DeserializeObject<getidcampaignrequest>(json);
            if (req.email != account.email || req.pass != account.pass)
            {
                return new getregisterresponse1 { status = "error", errcode = "wrong e-mail or password" };
            }
            switch (Path.GetFileName(path))
            {
                case "faceapi8_sa_client2.php":
                    return new getemailresponse { status = "ok", errcode = "", maxcount = account.emails.Length, data = account.emails };
                case "faceapi10_sa_client.php":
                    string[] campaigns = account.campaigns.Union(faces.Select(f => f.campaign)).ToArray();
                    return new getcampaignresponse { status = "ok", errcode = "", maxcount = campaigns.Length, data = campaigns };
                case "faceapi11_sa_client.php":
                    var ids = faces.Where(f => f.campaign == req.campaign).ToList();
                    return new getidcampaignresponse { status = "ok", errcode = "", maxcount = ids.Count, data = new idnresult {
                        campaign = ids.Select(f => f.campaign).ToArray(), id = ids.Select(f => f.id).ToArray(), param = ids.Select(f => f.name).ToArray() } };
                case "faceaaddregapi2.php":
                    getregisterrequest reg = JsonConvert.DeserializeObject<getregisterrequest>(json);
                    faces.RemoveAll(f => f.campaign == reg.campaign && f.id == reg.id);
                    faces.Add(reg);
                    return new getregisterresponse1 { status = "ok", errcode = "" };
                case "facescanchkb64api.php":
                    getcomparerequest cmp = JsonConvert.DeserializeObject<getcomparerequest>(json);
                    byte[] image = Convert.FromBase64String(cmp.imgencoded);
                    result[] found = faces.Where(f => f.campaign == cmp.campaign && Convert.FromBase64String(f.image).SequenceEqual(image))
                        .Select(f => new result { name = f.name, id = f.id }).ToArray();
                    JObject answer = JObject.FromObject(new getcompareresponse2 { status = "ok", errcode = "", statusmsg = found.Length > 0 ? "match" : "no match", matchmax = found.Length, result = found });
                    answer["refno"] = cmp.refno;
                    return answer;
                case "faceapi242_sa_client.php":
                    return new getlocklresponse { status = "ok", errcode = "", maxcount = account.locks.GetLength(0), data = account.locks };
                case "qrscanchkthinapi.php":
                    string id = JsonConvert.DeserializeObject<getidrequest>(json).id;
                    if (id == null || !account.qr.TryGetValue(id, out getidresponse qr))
                    {
                        return new getidresponse { status = "error", statusmsg = "unknown id" };
                    }
                    qr.accessed++;
                    bool open = qr.accessed <= qr.accessedmax;
                    qr.status = open ? "ok" : "error";
                    qr.statusmsg = open ? "access granted" : "access limit reached";
                    return qr;
            }
            return new getregisterresponse1 { status = "error", errcode = "unknown api " + path };
        }
    }

    public static class program
    {
        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            new server(address);
            Console.WriteLine("face-scan service stand-in on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
