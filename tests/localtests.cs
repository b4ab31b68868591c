/*
 * Checks the facefunctions and faceapis helpers that need no service: the password encoding round
 * trip, the password file, the camera list built from a video4linux folder, and Cstr.
 */
using System;
using System.IO;
using System.Text;
using FaceRecognition;
using Xunit;

public class localtests
{
    [Fact]
    public void encodepass_then_decodepass_gives_the_password_back()
    {
        string encoded = facefunctions.encodepass("Door#Pass42");
        Assert.NotEqual("Door#Pass42", encoded);
        Assert.Equal("Door#Pass42", facefunctions.decodepass(encoded));
        // Repeated twenty times with a non-ASCII letter, so the round trip must also hold for
        // characters outside ASCII.
        for (int i = 0; i < 20; i++)
        {
            Assert.Equal("Müller1", facefunctions.decodepass(facefunctions.encodepass("Müller1")));
        }
    }

    [Fact]
    public void savepass_then_openpass_gives_it_back_and_a_missing_file_gives_empty()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        string file = Path.Combine(folder, "pass.txt");
        facefunctions.savepass("s3cret!", file);
        Assert.DoesNotContain("s3cret!", File.ReadAllText(file));
        Assert.Equal("s3cret!", facefunctions.openpass(file));
        // A missing password file must give an empty string, not an exception.
        Assert.Equal("", facefunctions.openpass(Path.Combine(folder, "none.txt")));
    }

    [Fact]
    public void cameras_are_listed_in_order_with_name_and_path()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        // The folders are made in reverse order, and the names end in a newline, so the test sees
        // the cameras sorted by the number after "video" and the names trimmed.
        foreach (var (dir, name) in new[] { ("video1", "USB Camera"), ("video0", "Integrated Webcam") })
        {
            Directory.CreateDirectory(Path.Combine(folder, dir));
            File.WriteAllText(Path.Combine(folder, dir, "name"), name + "\n");
        }
        // The DirectShowLib stub reads this process-wide variable to find the folder it lists.
        Environment.SetEnvironmentVariable("VIDEO4LINUX_DIR", folder);
        var cameras = facefunctions.GetAllConnectedCameras();
        Assert.Equal(2, cameras.Count);
        Assert.Equal((0, "Integrated Webcam", "/dev/video0"), (cameras[0].OpenCvId, cameras[0].Name, cameras[0].DeviceId));
        Assert.Equal((1, "USB Camera", "/dev/video1"), (cameras[1].OpenCvId, cameras[1].Name, cameras[1].DeviceId));
    }

    [Fact]
    public void cstr_turns_bytes_into_their_string()
    {
        Assert.Equal("lock-1", faceapis.Cstr(Encoding.ASCII.GetBytes("lock-1")));
    }
}
