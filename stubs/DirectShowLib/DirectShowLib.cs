// Stand-in for the DirectShowLib package (DirectShow is a Windows device API that no registry here serves).
// Only what facefunctions.GetAllConnectedCameras calls: the video input category lists this machine's
// video4linux capture devices, from the folder in VIDEO4LINUX_DIR (default /sys/class/video4linux).
using System;
using System.IO;
using System.Linq;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public class DsDevice
    {
        public string Name { get; private set; }
        public string DevicePath { get; private set; }

        public static DsDevice[] GetDevicesOfCat(Guid category)
        {
            string folder = Environment.GetEnvironmentVariable("VIDEO4LINUX_DIR") ?? "/sys/class/video4linux";
            // Other categories give an empty array here; DirectShowLib enumerates any category.
            if (category != FilterCategory.VideoInputDevice || !Directory.Exists(folder))
            {
                return new DsDevice[0];
            }
            return Directory.GetDirectories(folder, "video*")
                .Select(Path.GetFileName)
                .Where(n => int.TryParse(n.Substring(5), out _))
                .OrderBy(n => int.Parse(n.Substring(5)))
                .Select(n => new DsDevice { Name = File.ReadAllText(Path.Combine(folder, n, "name")).Trim(), DevicePath = "/dev/" + n })
                .ToArray();
        }
    }
}
