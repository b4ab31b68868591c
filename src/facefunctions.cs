/*
 * Wraps each remote operation as a synchronous RestSharp POST that returns the raw response text,
 * and adds local password storage and camera enumeration. Most calls share one pipeline: fill a
 * faceapis request, serialize it to JSON, Base64-encode the UTF-8 bytes, put that text in
 * requestend.data_arr, serialize again and send the result as the body. facecompare skips the
 * Base64 step, and faceregister sends the Base64 text without the envelope. The password helpers
 * work as a pair: savepass writes encodepass output to a file, and openpass reads it back through
 * decodepass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using RestSharp;
using DirectShowLib;
using static FaceRecognition.faceapis;

namespace FaceRecognition
{
    public class facefunctions
    {
        /// <summary>
        /// Shared base for the service calls: putiid appends /Campaign and the others append
        /// /facerecog, while putlocks ignores it and targets the lock's own address.
        /// </summary>
        public static String serviceurl = "https://www.facescan-service.example";

        /// <summary>
        /// Returns the response body unparsed; no status code or transport error is checked here,
        /// so whatever Execute produced reaches the caller as is.
        /// </summary>
        public static string getemaillist(string email, string pass)
        {
            String str1 = "";
            String apiurl = serviceurl + "/facerecog";

            faceapis.getemailrequest req = new faceapis.getemailrequest();
            // Created as GET, but the method is replaced with POST before Execute, so the
            // constructor's method never takes effect.
            RestRequest rstreq = new RestRequest("", Method.Get);

            req.email = email;
            req.pass = pass;
            
            string json = JsonConvert.SerializeObject(req);
            // The service sees the JSON only inside this Base64 text; encoding the UTF-8 bytes
            // first lets non-ASCII characters in the credentials pass through unchanged.
            str1 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));

            rstreq.Method = Method.Post;
            rstreq.Resource = "/faceapi8_sa_client2.php";

            faceapis.requestend req1 = new faceapis.requestend();
            req1.data_arr = str1;

            // This second serialization produces the envelope with the single key data_arr, and
            // that envelope is what gets sent.
            string jsonReq = JsonConvert.SerializeObject(req1);

            var client = new RestClient(apiurl);
            rstreq.RequestFormat = DataFormat.Json;
            rstreq.AddHeader("Content-Type", "application/json");
            rstreq.AddJsonBody(jsonReq);
            rstreq.AddHeader("X-Requested-With", "XMLHttpRequest");
            var response = client.Execute(rstreq);

            return  response.Content;
        }


        /// <summary>
        /// Same pipeline as getemaillist, differing only in the request type and the endpoint path.
        /// </summary>
        public static string getcampaignlist(string email, string pass)
        {
            String str1 = "";
            String apiurl = serviceurl + "/facerecog";

            faceapis.getcampaignrequest req = new faceapis.getcampaignrequest();
            RestRequest rstreq = new RestRequest("", Method.Get);

            req.email = email;
            req.pass = pass;

            string json = JsonConvert.SerializeObject(req);
            str1 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));

            rstreq.Method = Method.Post;
            rstreq.Resource = "/faceapi10_sa_client.php";

            faceapis.requestend req1 = new faceapis.requestend();
            req1.data_arr = str1;

            string jsonReq = JsonConvert.SerializeObject(req1);

            var client = new RestClient(apiurl);
            rstreq.RequestFormat = DataFormat.Json;
            rstreq.AddHeader("Content-Type", "application/json");
            rstreq.AddJsonBody(jsonReq);
            rstreq.AddHeader("X-Requested-With", "XMLHttpRequest");
            var response = client.Execute(rstreq);

            return response.Content;
        }


        /// <summary>
        /// Same envelope pipeline, with campaign added to the encoded payload next to the
        /// credentials.
        /// </summary>
        public static string getidcampaignlist(string email, string pass, string campaign)
        {
            String str1 = "";
            String apiurl = serviceurl + "/facerecog";

            faceapis.getidcampaignrequest req = new faceapis.getidcampaignrequest();
            RestRequest rstreq = new RestRequest("", Method.Get);

            req.email = email;
            req.pass = pass;
            req.campaign = campaign;

            string json = JsonConvert.SerializeObject(req);
            str1 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));

            rstreq.Method = Method.Post;
            rstreq.Resource = "/faceapi11_sa_client.php";

            faceapis.requestend req1 = new faceapis.requestend();
            req1.data_arr = str1;

            string jsonReq = JsonConvert.SerializeObject(req1);

            var client = new RestClient(apiurl);
            rstreq.RequestFormat = DataFormat.Json;
            rstreq.AddHeader("Content-Type", "application/json");
            rstreq.AddJsonBody(jsonReq);
            rstreq.AddHeader("X-Requested-With", "XMLHttpRequest");
            var response = client.Execute(rstreq);

            return response.Content;
        }


        public static string facecompare(string email, string pass, string apitype, string campaign, string refno, int stationid, string imgencoded)
        {
            String apiurl = serviceurl + "/facerecog";

            faceapis.getcomparerequest req = new faceapis.getcomparerequest();
            RestRequest rstreq = new RestRequest("", Method.Get);

            req.email = email;
            req.pass = pass;
            req.apitype = apitype;
            req.campaign = campaign;
            req.refno = refno;
            req.stationid = stationid;
            req.imgencoded = imgencoded;

            // Sent as is, with no Base64 step and no requestend envelope, unlike the list calls.
            string json = JsonConvert.SerializeObject(req);

            rstreq.Method = Method.Post;
            rstreq.Resource = "/facescanchkb64api.php";

            var client = new RestClient(apiurl);
            rstreq.RequestFormat = DataFormat.Json;
            rstreq.AddHeader("Content-Type", "application/json");
            rstreq.AddJsonBody(json);
            rstreq.AddHeader("X-Requested-With", "XMLHttpRequest");
            var response = client.Execute(rstreq);

            return response.Content;
        }


        public static string faceregister(string email, string pass, string name, string campaign, string id, string imgencoded)
        {
            String apiurl = serviceurl + "/facerecog";

            faceapis.getregisterrequest req = new faceapis.getregisterrequest();
            RestRequest rstreq = new RestRequest("", Method.Get);

            req.email = email;
            req.pass = pass;
            req.id = id;
            req.campaign = campaign;
            req.name = name;
            req.image = imgencoded;

            string json = JsonConvert.SerializeObject(req);

            // Base64-encoded like the list calls, but this text goes straight to AddJsonBody
            // without a requestend wrapper, so the body's shape differs from theirs.
            String str1 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));  

            rstreq.Method = Method.Post;
            rstreq.Resource = "/faceaaddregapi2.php";

            var client = new RestClient(apiurl);
            rstreq.RequestFormat = DataFormat.Json;
            rstreq.AddHeader("Content-Type", "application/json");
            rstreq.AddJsonBody(str1);
            rstreq.AddHeader("X-Requested-With", "XMLHttpRequest");
            var response = client.Execute(rstreq);

            return response.Content;
        }


        /// <summary>
        /// Same envelope pipeline as getemaillist, posting the credentials to the lock-list
        /// endpoint.
        /// </summary>
        public static string getlocks(string email, string pass)
        {
            String str1 = "";
            String apiurl = serviceurl + "/facerecog";

            faceapis.getlockrequest req = new faceapis.getlockrequest();
            RestRequest rstreq = new RestRequest("", Method.Get);

            req.email = email;
            req.pass = pass;

            string json = JsonConvert.SerializeObject(req);
            str1 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));

            rstreq.Method = Method.Post;
            rstreq.Resource = "/faceapi242_sa_client.php"; 

            faceapis.requestend req1 = new faceapis.requestend();
            req1.data_arr = str1;

            string jsonReq = JsonConvert.SerializeObject(req1);

            var client = new RestClient(apiurl);
            rstreq.RequestFormat = DataFormat.Json;
            rstreq.AddHeader("Content-Type", "application/json");
            rstreq.AddJsonBody(jsonReq);
            rstreq.AddHeader("X-Requested-With", "XMLHttpRequest");
            var response = client.Execute(rstreq);

            return response.Content;
        }


        /// <summary>
        /// Sends a switch command directly to a lock device instead of to serviceurl. ip1 becomes
        /// the RestClient base address, so it has to be a form RestClient accepts, scheme included.
        /// </summary>
        public static string  putlocks(string ip1, string id1, string port1, string switchstate)
        {
            String str1 = "";
            String lockurl;

            faceapis.putlocklrequest req = new faceapis.putlocklrequest();
            RestRequest rstreq = new RestRequest("", Method.Get);

            // Only a null port leaves the address bare; an empty string still appends a colon. For
            // example, ip1 "h" with port1 "8080" yields "h:8080".
            if (port1 != null)
            {
                lockurl = ip1 + ":" + port1;  
            }
            else
            {
                lockurl = ip1;
            }
            req.deviceid = id1;
            // Writes into req itself because req is a local struct variable and data is a field,
            // not a property returning a copy.
            req.data.switch1 = switchstate;

            // The C# member is switch1 because switch is a reserved word; this text replacement
            // turns the key into switch before the JSON is Base64-encoded.
            string json = JsonConvert.SerializeObject(req).Replace("switch1","switch");
            str1 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));

            rstreq.Method = Method.Post;
            rstreq.Resource = "/";  

            faceapis.requestend req1 = new faceapis.requestend();
            req1.data_arr = str1;

            string jsonReq = JsonConvert.SerializeObject(req1); 

            var client = new RestClient(lockurl); 
            rstreq.RequestFormat = DataFormat.Json;
            rstreq.AddHeader("Content-Type", "application/json");
            rstreq.AddJsonBody(jsonReq);
            rstreq.AddHeader("X-Requested-With", "XMLHttpRequest");
            var response = client.Execute(rstreq);

            return response.Content;
        }


        /// <summary>
        /// Posts email, password and id through the usual envelope, but to the /Campaign base and a
        /// QR-check endpoint instead of /facerecog.
        /// </summary>
        public static string putiid(string email, string pass, string id)
        {
            String str1 = "";
            String apiurl = serviceurl + "/Campaign"; 

            faceapis.getidrequest req = new faceapis.getidrequest();
            RestRequest rstreq = new RestRequest("", Method.Get);

            req.email = email;
            req.pass = pass;
            req.id = id;

            string json = JsonConvert.SerializeObject(req);
            str1 = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json));
            
            rstreq.Method = Method.Post;
            rstreq.Resource = "/qrscanchkthinapi.php";  

            faceapis.requestend req1 = new faceapis.requestend();
            req1.data_arr = str1;

            string jsonReq = JsonConvert.SerializeObject(req1); 

            var client = new RestClient(apiurl);
            rstreq.RequestFormat = DataFormat.Json;
            rstreq.AddHeader("Content-Type", "application/json");
            rstreq.AddJsonBody(jsonReq);
            rstreq.AddHeader("X-Requested-With", "XMLHttpRequest");
            var response = client.Execute(rstreq);

            return response.Content;
        }


        public static string encodepass(string st1)
        {
            string str1 = "";
            string str2 = "";
            int shift = new Random().Next(1, 19);
            int sign = -1;
            for (int i1 = 0; i1 < st1.Length; i1++)
            {
                // Adding 256 before the modulo keeps the result non-negative when subtracting the
                // shift would go below zero; for example, code 2 with shift 5 gives
                // (2-5+256)%256=253.
                str1 = str1 + System.Convert.ToChar((System.Convert.ToChar(st1.Substring(i1, 1)) + shift * sign + 256) % 256).ToString();
                sign = sign * -1;
            }
            // The shift goes last so decodepass can recover it from the final hex pair.
            str1 = str1 + System.Convert.ToChar(shift).ToString();
            for (int i2 = 0; i2 < str1.Length; i2++)
            {
                str2 = str2 + ((int)System.Convert.ToChar(str1.Substring(i2, 1))).ToString("X2");  
            }
            return str2;
        }


        /// <summary>
        /// Reverses encodepass. It reads the input two hex digits at a time, takes the last decoded
        /// character as the shift, and undoes the shift on the rest with the sign starting at +1.
        /// Tracing "5E6503": shift 3, then 94+3=97 'a' and 101-3=98 'b', giving "ab". An empty
        /// input throws at the Substring that reads the shift, and an odd-length input throws when
        /// the last pair is cut.
        /// </summary>
        public static string decodepass(string estr1)
        {
            string str1 = "";
            string str2 = "";
            int sign = 1;
            int sp1 = 0;
            for (int i2 = 0; i2 < estr1.Length; i2 = i2 + 2)
            {
                str1 = str1 + System.Convert.ToChar(System.Convert.ToInt16(estr1.Substring(i2, 2), 16)).ToString(); 
            }
            sp1 = str1.Length;
            int shift = System.Convert.ToChar(str1.Substring(sp1 - 1,1));
            for (int i1 = 0; i1 < str1.Length - 1; i1++)
            {
                str2 = str2 + System.Convert.ToChar((System.Convert.ToChar(str1.Substring(i1, 1)) + shift * sign + 256) % 256).ToString();
                sign = sign * -1;
            }
            return str2;
        }


        /// <summary>
        /// The writer is opened with append set to false, so each save replaces the file with one
        /// line holding the encoded password.
        /// </summary>
        public static void savepass(string pass_str,string filepath )
        {
            using (StreamWriter sw = new StreamWriter(filepath, false))
            {
                sw.WriteLine(facefunctions.encodepass(pass_str));
            }
        }


        /// <summary>
        /// Returns an empty string when the file is absent; otherwise only the first line is
        /// decoded. An empty file makes ReadLine return null, and decodepass then throws on its
        /// Length.
        /// </summary>
        public static string openpass(string filepath)
        {
            String tempstring;
            tempstring = "";
            if (File.Exists(filepath))
            {
                // The false argument turns off byte-order-mark detection.
                using (StreamReader sr = new StreamReader(filepath, false))
                {
                    tempstring = sr.ReadLine();
                }
                tempstring = facefunctions.decodepass(tempstring);
            }
            return tempstring;
        }

        /// <summary>
        /// Lists DirectShow video input devices and numbers them 0, 1, 2 in the order DirectShow
        /// returns them. The lambda captures the counter and advances it as ToList enumerates, so
        /// each call starts again at 0.
        /// </summary>
        public static List<CameraDevice> GetAllConnectedCameras()
        {
            DsDevice[] videoDevicesList = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);

            int openCvId = 0;
            return videoDevicesList.Select(v => new CameraDevice { DeviceId = v.DevicePath, Name = v.Name, OpenCvId = openCvId++ }).ToList();
        }

    }
}
