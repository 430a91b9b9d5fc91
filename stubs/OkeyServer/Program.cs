// Starts the game server stand-in on loopback: dotnet run --project stubs/OkeyServer [port]
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        OkeySunucu sunucu = new OkeySunucu(args.Length > 0 ? int.Parse(args[0]) : 1454);
        sunucu.Baslat();
        Console.WriteLine("OkeyServer: zone OkeyV2 on 127.0.0.1:" + sunucu.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
