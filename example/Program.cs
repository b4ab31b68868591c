/*
 * Calls each client function of facefunctions once against the service at the first argument, or
 * at a local default address, and prints every reply. The password is first saved to a temp file
 * and read back, and that read-back value is used for all the calls. The lock switched on comes
 * from the first row of the getlocks reply.
 */
using System;
using System.IO;
using FaceRecognition;
using Newtonsoft.Json;
using static FaceRecognition.faceapis;

facefunctions.serviceurl = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
string email = "demo@example.com";
string passfile = Path.Combine(Path.GetTempPath(), "facerecognition-pass.txt");
facefunctions.savepass("demo-pass", passfile);
string pass = facefunctions.openpass(passfile);
// Prints the stored text next to its path so it can be compared with the password given to
// savepass.
Console.WriteLine("password file " + passfile + ": " + File.ReadAllText(passfile).Trim());

Console.WriteLine("getemaillist: " + facefunctions.getemaillist(email, pass));
Console.WriteLine("faceregister: " + facefunctions.faceregister(email, pass, "Ann", "office", "7", "AQID"));
Console.WriteLine("getcampaignlist: " + facefunctions.getcampaignlist(email, pass));
Console.WriteLine("getidcampaignlist: " + facefunctions.getidcampaignlist(email, pass, "office"));
Console.WriteLine("facecompare: " + facefunctions.facecompare(email, pass, "1", "office", "ref-1", 1, "AQID"));
string locks = facefunctions.getlocks(email, pass);
Console.WriteLine("getlocks: " + locks);
// Each row of the lock table holds address, device id, port and name, in that order, so columns 0
// to 2 below are what putlocks takes. The table needs at least one row.
string[,] lockrows = JsonConvert.DeserializeObject<getlocklresponse>(locks).data;
Console.WriteLine("putlocks: " + facefunctions.putlocks(lockrows[0, 0], lockrows[0, 1], lockrows[0, 2], "on"));
Console.WriteLine("putiid: " + facefunctions.putiid(email, pass, "QR1001"));
foreach (CameraDevice camera in facefunctions.GetAllConnectedCameras())
{
    Console.WriteLine("camera " + camera.OpenCvId + ": " + camera.Name + " " + camera.DeviceId);
}
