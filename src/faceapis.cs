/*
 * Declares the JSON shapes exchanged with the face-recognition service and with a lock device,
 * plus a camera descriptor and a byte-to-string helper. facefunctions fills the request types,
 * serializes them with Newtonsoft.Json and, for most endpoints, Base64-wraps them into requestend.
 * The response types mirror what those endpoints return. Several types are structs with private
 * backing fields behind public properties, so only public properties and public fields take part
 * in the JSON.
 */
using System;

namespace FaceRecognition
{
    /// <summary>
    /// Acts only as a container whose members are all nested, which is why facefunctions imports it
    /// with using static.
    /// </summary>
    public class faceapis

    {

        public class getemailrequest
        {
            public string email { get; set; }
            public string pass { get; set; }
        }

        public class getemailresponse
        {
            public string status { get; set; }
            public string errcode { get; set; }
            public int maxcount { get; set; }
            public string[] data { get; set; }
        }


        public class getlockrequest
        {
            public string email { get; set; }
            public string pass { get; set; }
        }

        /// <summary>
        /// Unlike the other list responses, data here is a two-dimensional array, so each entry is
        /// a row of columns rather than a single string.
        /// </summary>
        public class getlocklresponse
        {
            public string status { get; set; }
            public string errcode { get; set; }
            public int maxcount { get; set; }
            public string[,] data { get; set; }
        }


        /// <summary>
        /// data is a public field on purpose: putlocks assigns req.data.switch1 on a local
        /// variable, which compiles only because data is a field; as a property, the getter would
        /// return a copy and that assignment would be rejected.
        /// </summary>
        public struct putlocklrequest
        {
            /// <summary>
            /// Private, so Newtonsoft.Json leaves it out and emits the value only through the
            /// deviceid property.
            /// </summary>
            string deviceid_str;
            public string deviceid  {
                get { return deviceid_str; }
                set { deviceid_str = value; }
            }
            public switchstruct data;
        }


        public struct switchstruct
        {
            /// <summary>
            /// Serialized under the key switch1, which putlocks then rewrites to switch in the JSON
            /// text.
            /// </summary>
            public string switch1  {get;set;}
        }


        public class getidrequest
        {
            public string email { get; set; }
            public string pass { get; set; }
            public string id { get; set; }
        }

        public class getidresponse
        {
            public string qrtyp { get; set; }
            public string statusmsg { get; set; }
            public string status { get; set; }
            public string info { get; set; }
            public string cemail { get; set; }
            public string picurl { get; set; }
            public string comment { get; set; }
            public int accessed { get; set; }
            public int accessedmax { get; set; }
            public string qrsecure { get; set; }
        }


        /// <summary>
        /// facecompare sends this as plain JSON, without the Base64 requestend envelope; imgencoded
        /// carries the image as a string supplied by the caller.
        /// </summary>
        public class getcomparerequest
        {
            public string email { get; set; }
            public string pass { get; set; }
            public string apitype { get; set; }
            public string campaign { get; set; }
            public string refno { get; set; }
            public int stationid { get; set; }
            public string imgencoded { get; set; }
        }

        public class getcompareresponse1
        {
            public string status { get; set; }
            public string errcode { get; set; }
            public string refno { get; set; }
        }

        /// <summary>
        /// result is a public field holding name and id pairs, so it is serialized alongside the
        /// public properties; the private backing fields are not.
        /// </summary>
        public struct getcompareresponse2
        {
            string status_str;
            public string status{
                get { return status_str; }
                set { status_str = value; }
            }
            string errcode_str;
            public string errcode
            {
                get { return errcode_str; }
                set { errcode_str = value; }
            }
            string statusmsg_str;
            public string statusmsg
            {
                get { return statusmsg_str; }
                set { statusmsg_str = value; }
            }
            int matchmax_int;
            public int matchmax
            {
                get { return matchmax_int; }
                set { matchmax_int = value; }
            }
            public result[] result;
        }

        public struct result
        {
            public string name {get;set;}
            public string id { get; set; }
        }

        public class getregisterrequest
        {
            public string email { get; set; }
            public string pass { get; set; }
            public string campaign { get; set; }
            public string id { get; set; }
            public string name { get; set; }
            public string image { get; set; }
        }

        public class getregisterresponse1
        {
            public string status { get; set; }
            public string errcode { get; set; }
        }

        /// <summary>
        /// Outer body for most requests: data_arr holds the Base64 of the UTF-8 JSON of the real
        /// request object, and this object is serialized again before sending.
        /// </summary>
        public class requestend
        {
            public string data_arr { get; set; }
        }

        public class getcampaignrequest
        {
            public string email { get; set; }
            public string pass { get; set; }
        }

        public class getcampaignresponse
        {
            public string status { get; set; }
            public string errcode { get; set; }
            public int maxcount { get; set; }
            public string[] data { get; set; }
        }

        public class getidcampaignrequest
        {
            public string email { get; set; }
            public string pass { get; set; }
            public string campaign { get; set; }
        }

        /// <summary>
        /// data is a single idnresult holding three separate arrays rather than an array of
        /// records.
        /// </summary>
        public struct  getidcampaignresponse
        {
            string status_str;
            public string status
            {
                get { return status_str; }
                set { status_str = value; }
            } 
            string errcode_str;
            public string errcode
            {
                get { return errcode_str; }
                set { errcode_str = value; }
            }
            int maxcount_int;
            public int maxcount
            {
                get { return maxcount_int; }
                set { maxcount_int = value; }
            }
            public idnresult data;
        }

        public struct idnresult
        {
            public string[] campaign { get; set; }
            public string[] id { get; set; }
            public string[] param { get; set; }
        }

        /// <summary>
        /// Same field names as getidresponse, except that accessed and accessedmax are typed as
        /// strings instead of ints.
        /// </summary>
        public class getqridresponse
        {
            public string qrtyp { get; set; }
            public string statusmsg { get; set; }
            public string status { get; set; }
            public string info { get; set; }
            public string cemail { get; set; }
            public string picurl { get; set; }
            public string comment { get; set; }
            public string accessed { get; set; }
            public string accessedmax { get; set; }
            public string qrsecure { get; set; }
        }

        /// <summary>
        /// OpenCvId is the zero-based position assigned by GetAllConnectedCameras, not a value read
        /// from the device.
        /// </summary>
        public class CameraDevice
        {
            public int OpenCvId { get; set; }
            public string Name { get; set; }
            public string DeviceId { get; set; }
        }


        /// <summary>
        /// Maps each byte to the char with the same numeric value, so 0x41 becomes 'A' and bytes
        /// above 0x7F become the matching Latin-1 code points instead of being decoded as UTF-8. An
        /// empty array returns an empty string, and a null array throws on bytes.Length.
        /// </summary>
        public static string Cstr(byte[] bytes)
        {
            string mystring = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                char c = Convert.ToChar(bytes[i]);
                mystring += c; 
            }
            return mystring;
        }
   }
}
