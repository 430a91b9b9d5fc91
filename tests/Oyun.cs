using System;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A server stand-in on a free loopback port and the host as a player runs it.
public class Oyun : IDisposable
{
    public OkeySunucu Sunucu;
    public Host Host;

    public Oyun(double turSure = 35, double yeniOyunSure = 10, double robotSure = 0.2)
    {
        Sunucu = new OkeySunucu(0, turSure, yeniOyunSure, robotSure);
        Sunucu.Baslat();
        // Environment variables are shared by the whole test process, so tests running in parallel
        // would overwrite each other's server address.
        Environment.SetEnvironmentVariable("SFS_HOST", "127.0.0.1:" + Sunucu.Port);
    }

    // Starts the game at the main menu, logged in as email, with the nickname given.
    public Host Gir(string email, string nick = null)
    {
        Environment.SetEnvironmentVariable("OKEY_EMAIL", email);
        Host = new Host(1);
        // A user without a nickname gets the nickname box, and one who has a nickname gets the
        // message box.
        Bekle(() => Ekranda("NickBox") || Ekranda("MsgBox"));
        if (nick != null)
        {
            Host.Komut("type NickBox/TxtBox " + nick);
            Host.Komut("press NickPost");
            Bekle(() => SharedCls.NickName == nick);
        }
        return Host;
    }

    // Logged in and seated at a table with the rack dealt.
    public Host Masa(string email, string nick)
    {
        Gir(email, nick);
        Host.Komut("press Oyna");
        // The fourth nickname text being filled marks the table as seated.
        Bekle(() => !Ekranda("Loading") && Yazi("TxtNick4") != null);
        return Host;
    }

    public void Bekle(Func<bool> kosul, double saniye = 10)
    {
        Stopwatch s = Stopwatch.StartNew();
        while (!kosul())
        {
            // The limit is checked before each 0.05 s step, so the default 10 s allows about 200
            // polls.
            Assert.True(s.Elapsed.TotalSeconds < saniye, "timed out");
            Host.Bekle(0.05);
        }
    }

    public static bool Ekranda(string panel)
    {
        // Hidden panels are moved left, so x above -3 counts as on screen.
        return GameObject.Find(panel).transform.position.x > -3;
    }

    public static string Yazi(string yol)
    {
        // The tests treat null as text never filled in.
        return GameObject.Find(yol).GetComponent<tk2dTextMesh>().CommittedText;
    }

    public static TasSp[] Taslar(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).Select(g => g.GetComponent<TasSp>()).ToArray();
    }

    // A second player: the host as its own program, fed the commands, its output read when it ends.
    public Process Oyuncu(string email, string komutlar)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", typeof(Host).Assembly.Location)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        // These are set on the child's environment only, so this process's own host keeps its
        // settings.
        psi.Environment["SFS_HOST"] = "127.0.0.1:" + Sunucu.Port;
        psi.Environment["OKEY_EMAIL"] = email;
        Process p = Process.Start(psi);
        // Semicolons separate commands. The appended quit and the closed input let the program end
        // so its output can be read.
        p.StandardInput.Write(komutlar.Replace(";", "\n") + "\nquit\n");
        p.StandardInput.Close();
        return p;
    }

    public void Dispose()
    {
        // Host is set only once Gir has run.
        if (Host != null) Host.Komut("quit");
        Sunucu.Durdur();
    }
}
