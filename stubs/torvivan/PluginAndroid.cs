// Stand-in for the game's Android plug-in (Java class torvivan.okeyon.main.PluginAndroid): the device
// account's e-mail comes from the setting OKEY_EMAIL, and the ad is only printed as shown or hidden.
using System;
using System.Net.NetworkInformation;

namespace torvivan.okeyon.main
{
    public class PluginAndroid
    {
        static PluginAndroid tek = new PluginAndroid();

        public static PluginAndroid instance() { return tek; }

        public string getEmail() { return Environment.GetEnvironmentVariable("OKEY_EMAIL") ?? string.Empty; }

        public bool InternetKontrol() { return NetworkInterface.GetIsNetworkAvailable(); }

        public void ReklamAc() { Console.WriteLine("Reklam gosteriliyor."); }

        public void ReklamKapat() { Console.WriteLine("Reklam gizlendi."); }
    }
}
