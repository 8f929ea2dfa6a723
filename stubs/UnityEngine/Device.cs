// Stand-in for Unity's device information: this machine's identifier, name, system and address,
// and no VR headset (UnityEngine.VR.VRDevice answers empty).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        public static string deviceModel => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public struct NetworkPlayer
    {
        public string ipAddress { get; internal set; }
    }

    public static class Network
    {
        public static NetworkPlayer player => new NetworkPlayer
        {
            ipAddress = (Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)
                ?? IPAddress.Loopback).ToString()
        };
    }
}

namespace UnityEngine.VR
{
    public static class VRDevice
    {
        public static string family => "";
        public static string model => "";
    }
}
