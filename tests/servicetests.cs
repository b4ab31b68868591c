/*
 * Starts a new stub service for each test on a free loopback port and points
 * facefunctions.serviceurl at it. Each client call's reply is then read back into the faceapis
 * response types. Emails, campaigns, locks and QR entries come from the data.json beside the
 * service. Registered faces and lock states start empty with each new server. serviceurl is
 * static, so tests in this class rely on xUnit running them one at a time.
 */
using System;
using System.Net;
using System.Net.Sockets;
using FaceRecognition;
using FaceService;
using Newtonsoft.Json;
using Xunit;
using static FaceRecognition.faceapis;

public class servicetests
{
    const string email = "demo@example.com", pass = "demo-pass";
    readonly string address;

    public servicetests()
    {
        // Port 0 makes the system pick a free port. The probe is stopped so the HttpListener can
        // bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        address = "http://127.0.0.1:" + port;
        // HttpListener prefixes must end in a slash, so the slash is added here. serviceurl keeps
        // the address without it.
        new server(address + "/");
        facefunctions.serviceurl = address;
    }

    static T read<T>(string content) => JsonConvert.DeserializeObject<T>(content);

    [Fact]
    public void getemaillist_gives_the_accounts_emails()
    {
        var r = read<getemailresponse>(facefunctions.getemaillist(email, pass));
        Assert.Equal("ok", r.status);
        Assert.Equal(new[] { "reception@example.com", "security@example.com" }, r.data);
        Assert.Equal(2, r.maxcount);
    }

    [Fact]
    public void registered_faces_are_listed_in_their_campaign()
    {
        Assert.Equal("ok", read<getregisterresponse1>(facefunctions.faceregister(email, pass, "Ann", "lobby", "7", "AQID")).status);
        Assert.Equal("ok", read<getregisterresponse1>(facefunctions.faceregister(email, pass, "Bob", "lobby", "8", "BAUG")).status);
        var ids = read<getidcampaignresponse>(facefunctions.getidcampaignlist(email, pass, "lobby"));
        Assert.Equal(2, ids.maxcount);
        // Ids come back in registration order, because the service keeps faces in a list and
        // appends each new one.
        Assert.Equal(new[] { "7", "8" }, ids.data.id);
        Assert.Equal(new[] { "Ann", "Bob" }, ids.data.param);
        Assert.Equal(new[] { "lobby", "lobby" }, ids.data.campaign);
        // "office" is the account's own campaign and "lobby" was added by registering. The service
        // joins them with Union, which keeps the first-seen order and drops duplicates.
        Assert.Equal(new[] { "office", "lobby" }, read<getcampaignresponse>(facefunctions.getcampaignlist(email, pass)).data);
    }

    [Fact]
    public void facecompare_finds_the_face_whose_image_was_sent()
    {
        facefunctions.faceregister(email, pass, "Ann", "lobby", "7", "AQID");
        facefunctions.faceregister(email, pass, "Bob", "lobby", "8", "BAUG");
        // "BAUG" is the image that Bob was registered with, so only Bob matches.
        string content = facefunctions.facecompare(email, pass, "1", "lobby", "ref-9", 3, "BAUG");
        var r = read<getcompareresponse2>(content);
        Assert.Equal("ok", r.status);
        Assert.Equal(1, r.matchmax);
        Assert.Equal(("Bob", "8"), (r.result[0].name, r.result[0].id));
        // refno is read through getcompareresponse1, the type that carries it. The service adds it
        // to the reply JSON itself.
        Assert.Equal("ref-9", read<getcompareresponse1>(content).refno);
        // "CQkJ" equals no registered image, so the result is empty.
        Assert.Empty(read<getcompareresponse2>(facefunctions.facecompare(email, pass, "1", "lobby", "ref-10", 3, "CQkJ")).result);
    }

    [Fact]
    public void getlocks_gives_the_accounts_locks()
    {
        var r = read<getlocklresponse>(facefunctions.getlocks(email, pass));
        Assert.Equal(2, r.maxcount);
        Assert.Equal(new[] { "http://127.0.0.1", "lock-front", "5080", "Front door" }, new[] { r.data[0, 0], r.data[0, 1], r.data[0, 2], r.data[0, 3] });
        Assert.Equal("lock-back", r.data[1, 1]);
    }

    [Fact]
    public void putlocks_switches_the_lock_on_and_off()
    {
        string port = address.Substring(address.LastIndexOf(':') + 1);
        // The first call passes the host and port separately. The stub answers lock requests on
        // its root path.
        Assert.Equal("on", (string)Newtonsoft.Json.Linq.JObject.Parse(facefunctions.putlocks("http://127.0.0.1", "lock-front", port, "on"))["switch"]);
        // The second call passes the full address and a null port, and it must reach the same
        // service.
        var off = Newtonsoft.Json.Linq.JObject.Parse(facefunctions.putlocks(address, "lock-front", null, "off"));
        Assert.Equal(("lock-front", "off"), ((string)off["deviceid"], (string)off["switch"]));
    }

    [Fact]
    public void putiid_counts_accesses_up_to_the_limit()
    {
        var first = read<getidresponse>(facefunctions.putiid(email, pass, "QR1001"));
        // After the first call the QR entry shows 1 access of its limit of 2.
        Assert.Equal(("ok", 1, 2, "visitor"), (first.status, first.accessed, first.accessedmax, first.qrtyp));
        Assert.Equal("ok", read<getidresponse>(facefunctions.putiid(email, pass, "QR1001")).status);
        // The third call makes the count 3, which is over the limit of 2, so the service answers
        // error. Each new server reloads data.json, so the count starts from the file's value in
        // every test.
        Assert.Equal("error", read<getqridresponse>(facefunctions.putiid(email, pass, "QR1001")).status);
        // An id not in the account's QR table gives error.
        Assert.Equal("error", read<getidresponse>(facefunctions.putiid(email, pass, "QR9999")).status);
    }

    [Fact]
    public void a_wrong_password_answers_error()
    {
        var r = read<getemailresponse>(facefunctions.getemaillist(email, "wrong"));
        Assert.Equal("error", r.status);
        // A wrong password is turned away before any API is chosen. The error reply has no data
        // field, so data stays null.
        Assert.Null(r.data);
    }
}
