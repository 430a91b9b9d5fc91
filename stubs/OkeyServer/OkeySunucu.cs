// Stand-in for the game's SmartFoxServer 2X server: the zone OkeyV2 and its extension (Login,
// NickName, UserHand, MasaHand, OyunHand), one SFSObject a line over TCP on loopback. Users are kept
// by e-mail while it runs; each table keeps its tiles in the game's own GameEngine/TasEngine
// (Durum 0 middle, 1-4 racks, 5-8 discard piles of seats 1-4, 9 indicator), under one lock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public class OkeySunucu
{
    const int Bahis = 100;

    class Kullanici
    {
        public string Email;
        public string NickName = string.Empty;
        public int Puan = 1000;
        public Baglanti Bag;
    }

    class Baglanti
    {
        public StreamWriter Yazici;
        public string Email;

        public void Gonder(SFSObject m)
        {
            try { lock (this) Yazici.WriteLine(SFSSatir.Yaz(m)); }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }
    }

    class Masa
    {
        public string Ad;
        public string[] Koltuk = new string[5];
        public TasEngine Tas;
        public int BaslaSira = 1;
        public int Sira = 1;
        public int Pot;
        public bool Bitti;
        public DateTime SiraBasi = DateTime.Now;
        public DateTime BitisZamani;
    }

    readonly object kilit = new object();
    readonly Dictionary<string, Kullanici> kullanicilar = new Dictionary<string, Kullanici>();
    readonly List<Masa> masalar = new List<Masa>();
    readonly Random rnd = new Random();
    readonly TcpListener dinleyici;
    readonly TimeSpan turSure, yeniOyunSure, robotSure;
    bool calisiyor;

    public int Port { get { return ((IPEndPoint)dinleyici.LocalEndpoint).Port; } }

    // Times in seconds: a player's turn, the wait before the next round, a robot's move.
    public OkeySunucu(int port, double turSure = 35, double yeniOyunSure = 10, double robotSure = 1)
    {
        dinleyici = new TcpListener(IPAddress.Loopback, port);
        this.turSure = TimeSpan.FromSeconds(turSure);
        this.yeniOyunSure = TimeSpan.FromSeconds(yeniOyunSure);
        this.robotSure = TimeSpan.FromSeconds(robotSure);
    }

    public void Baslat()
    {
        dinleyici.Start();
        calisiyor = true;
        new Thread(Kabul) { IsBackground = true }.Start();
        new Thread(Saat) { IsBackground = true }.Start();
    }

    public void Durdur()
    {
        calisiyor = false;
        dinleyici.Stop();
    }

    void Kabul()
    {
        try
        {
            while (calisiyor)
            {
                TcpClient c = dinleyici.AcceptTcpClient();
                new Thread(() => Oku(c)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException) { }
    }

    void Oku(TcpClient c)
    {
        NetworkStream akis = c.GetStream();
        Baglanti b = new Baglanti { Yazici = new StreamWriter(akis, new UTF8Encoding(false)) { AutoFlush = true } };
        StreamReader okuyucu = new StreamReader(akis, Encoding.UTF8);
        try
        {
            string satir;
            while ((satir = okuyucu.ReadLine()) != null)
            {
                SFSObject m = SFSSatir.Oku(satir);
                lock (kilit)
                {
                    try { Isle(b, m); }
                    catch (Exception e) { Console.Error.WriteLine("OkeyServer: " + e.Message); }
                }
            }
        }
        catch (IOException) { }
        c.Close();
    }

    // The turn clock: robots play, a player past the turn time is played for, a finished round is dealt again.
    void Saat()
    {
        while (calisiyor)
        {
            Thread.Sleep(50);
            lock (kilit)
            {
                foreach (Masa m in masalar.ToArray())
                {
                    if (Oyuncular(m).Count == 0) continue;
                    TimeSpan gecen = DateTime.Now - m.SiraBasi;
                    if (m.Bitti)
                    {
                        if (DateTime.Now - m.BitisZamani >= yeniOyunSure) YeniTur(m);
                    }
                    else if (gecen >= (m.Koltuk[m.Sira] == null ? robotSure : turSure))
                        RobotOyna(m);
                }
            }
        }
    }

    void Isle(Baglanti b, SFSObject m)
    {
        if (m.GetUtfString("t") == "login")
        {
            // Any login is accepted here without checking user or password: a request for zone
            // OkeyV2 is simply echoed back as the reply, and a request for any other zone gets no
            // reply at all, unlike SmartFoxServer 2X, which answers a login to an unknown zone
            // with a login error.
            if (m.GetUtfString("zone") == "OkeyV2") b.Gonder(m);
            return;
        }
        string cmd = m.GetUtfString("cmd");
        ISFSObject p = m.GetSFSObject("params");
        string islem = cmd == "Login" || cmd == "NickName" ? cmd : p.GetUtfString("Cmd");
        Kullanici k = b.Email == null ? null : kullanicilar[b.Email];
        Masa masa = k == null ? null : MasaBul(k.Email);

        if (islem == "Login")
        {
            string email = p.GetUtfString("EMail");
            if (!kullanicilar.ContainsKey(email)) kullanicilar[email] = new Kullanici { Email = email };
            b.Email = email;
            kullanicilar[email].Bag = b;
            Gonder(b, "Logined", "NickName", kullanicilar[email].NickName);
        }
        else if (islem == "NickName")
        {
            string nick = p.GetUtfString("NickName");
            if (kullanicilar.Values.Any(u => u != k && u.NickName == nick))
                nick = string.Empty;
            else
                k.NickName = nick;
            Gonder(b, "NickSonuc", "NickName", nick);
        }
        else if (islem == "AdminMesaj")
            Gonder(b, "RspAdminMesaj", "Mesaj", Environment.GetEnvironmentVariable("OKEY_ADMIN_MESAJ") ?? "Hos geldiniz.");
        else if (islem == "SkorGetir")
        {
            List<Kullanici> sirali = kullanicilar.Values.OrderByDescending(u => u.Puan).ToList();
            SFSArray top = new SFSArray();
            for (int i = 0; i < sirali.Count && i < 10; i++)
                top.AddSFSObject(Skor(i + 1, sirali[i]));
            SFSObject genel = new SFSObject();
            genel.PutSFSArray("Top", top);
            Gonder(b, "RspSkorGenel", genel);
            Gonder(b, "RspSkorUser", Skor(sirali.IndexOf(k) + 1, k));
        }
        else if (islem == "MasaGir")
        {
            if (masa != null) Cik(masa, k.Email);
            masa = masalar.FirstOrDefault(x => Array.IndexOf(x.Koltuk, null, 1) > 0);
            if (masa == null)
            {
                masa = new Masa { Ad = "Masa" + (masalar.Count + 1) };
                Dagit(masa);
                masalar.Add(masa);
            }
            int koltuk = Array.IndexOf(masa.Koltuk, null, 1);
            masa.Koltuk[koltuk] = k.Email;
            Gonder(b, "RspMasaGir", "MasaName", masa.Ad, "MeMasaNo", koltuk);
        }
        else if (masa == null)
            return;
        else if (islem == "PuanUpdate")
        {
            if (p.GetBool("Dus"))
            {
                k.Puan -= Bahis;
                masa.Pot += Bahis;
            }
            else
                k.Puan += p.GetInt("Puan");
            MasaGonder(masa, null, "RspPuanUpdate", "Puan", masa.Pot);
        }
        else if (islem == "GirenMasaUserInfo")
        {
            for (int i = 1; i < 5; i++) Gonder(b, "RspUserMasaInfo", MasaInfo(masa, i));
            MasaGonder(masa, k.Email, "MasaOyuncuEmail", "Email", k.Email);
        }
        else if (islem == "MasaUserInfo")
        {
            string email = p.GetUtfString("Email");
            if (MasaBul(email) == masa) Gonder(b, "RspUserMasaInfo", MasaInfo(masa, Array.IndexOf(masa.Koltuk, email)));
        }
        else if (islem == "UserMesaj")
            MasaGonder(masa, k.Email, "RspUserMesaj", "UserSira", p.GetInt("UserSira"), "Mesaj", p.GetUtfString("Mesaj"));
        else if (islem == "CikanOyuncu")
            Cik(masa, k.Email);
        else if (islem == "MasaSonDurum")
        {
            SFSObject d = new SFSObject();
            SFSObject gosterge = new SFSObject();
            gosterge.PutSFSObject("0", TasObj(masa.Tas.getGosterge()));
            d.PutSFSObject("GostergeTas", gosterge);
            for (int yer = 5; yer < 9; yer++)
            {
                SFSObject yan = new SFSObject();
                int sayi = masa.Tas.getDurum(yer).Count;
                for (int s = 1; s <= sayi; s++) yan.PutSFSObject((s - 1).ToString(), TasObj(masa.Tas.getYanTas(yer, s)));
                d.PutSFSObject(yer.ToString(), yan);
            }
            d.PutInt("TasSayisi", masa.Tas.getDurum(0).Count);
            d.PutInt("BaslaSira", masa.BaslaSira);
            d.PutInt("OyuncuSira", masa.Sira);
            Gonder(b, "RspMasaSonDurum", d);
        }
        else if (islem == "OyuncuTas")
            Gonder(b, "RspOyuncuTas", "TasData", Taslar(masa.Tas.getDurum(p.GetInt("OyuncuNo"))));
        else if (islem == "OrtaTasGetir")
            Gonder(b, "RspOrtaTasGetir", "OTasData", Taslar(masa.Tas.getDurum(0)));
        else if (islem == "SetOrtaTas")
            masa.Tas.setDurum(Tas(p), p.GetInt("Durum"));
        else if (islem == "YanTasCek")
        {
            masa.Tas.setDurum(Tas(p), p.GetInt("Durum"));
            MasaGonder(masa, k.Email, "RspYanTasCek", "Renk", p.GetUtfString("Renk"), "Sayi", p.GetInt("Sayi"), "Kat", p.GetInt("Kat"));
        }
        else if (islem == "OyuncuTasAt")
        {
            int yer = p.GetInt("Durum");
            TasHash t = At(masa, Tas(p), yer);
            masa.Sira = Array.IndexOf(masa.Koltuk, k.Email) % 4 + 1;
            masa.SiraBasi = DateTime.Now;
            MasaGonder(masa, k.Email, "RspOyuncuTasAt", "OyunSira", masa.Sira, "TasSayisi", masa.Tas.getDurum(0).Count,
                "AtTasData", TasObj(t), "TasAtNo", yer);
            if (masa.Tas.getDurum(0).Count == 0) YeniTur(masa);
        }
        else if (islem == "OyunBitis")
        {
            MasaGonder(masa, null, "RspOyunBitis", "UserSira", p.GetInt("UserSira"), "NickName", p.GetUtfString("NickName"),
                "Puan", masa.Pot, "TasData", p.GetSFSObject("TasData"));
            masa.Pot = 0;
            masa.Bitti = true;
            masa.BitisZamani = DateTime.Now;
        }
        else if (islem == "TimerStart")
            masa.SiraBasi = DateTime.Now;
    }

    // A robot's move, or the move of a player whose turn ran out: draw from the middle, discard a tile.
    void RobotOyna(Masa m)
    {
        int s = m.Sira;
        bool ortaCek = m.Tas.getDurum(s).Count < 15;
        SFSObject d = new SFSObject();
        if (ortaCek)
        {
            if (m.Tas.getDurum(0).Count == 0)
            {
                YeniTur(m);
                return;
            }
            d.PutSFSObject("OrtaCekData", TasObj(m.Tas.RasgeleTas(s)));
        }
        Hashtable raf = m.Tas.getDurum(s);
        TasHash t = At(m, (TasHash)raf[rnd.Next(raf.Count)], 4 + s);
        m.Sira = s % 4 + 1;
        m.SiraBasi = DateTime.Now;
        d.PutInt("OyunSira", m.Sira);
        d.PutInt("TasSayisi", m.Tas.getDurum(0).Count);
        d.PutSFSObject("AtTasData", TasObj(t));
        d.PutInt("OncekiSira", s);
        d.PutBool("OrtaCek", ortaCek);
        d.PutInt("TasAtNo", 4 + s);
        MasaGonder(m, null, "RspRobotTasAt", d);
        if (m.Tas.getDurum(0).Count == 0) YeniTur(m);
    }

    TasHash At(Masa m, TasHash t, int yer)
    {
        int sira = m.Tas.getDurum(yer).Count + 1;
        m.Tas.setDurum(t, yer);
        t = (TasHash)m.Tas.getDurum(yer).Values.Cast<TasHash>().First(x => x.Renk == t.Renk && x.Sayi == t.Sayi && x.Kat == t.Kat);
        t.Sira = sira;
        m.Tas.ChangeHash(m.Tas.getKey(t), t);
        return t;
    }

    void Dagit(Masa m)
    {
        GameEngine oyun = new GameEngine();
        for (int s = 1; s < 5; s++) oyun.OyuncuTasDagit(s);
        m.Tas = oyun.getTasEng();
        m.Sira = m.BaslaSira;
        m.Bitti = false;
        m.SiraBasi = DateTime.Now;
    }

    void YeniTur(Masa m)
    {
        Dagit(m);
        MasaGonder(m, null, "RspYeniOyun", new SFSObject());
    }

    void Cik(Masa m, string email)
    {
        int koltuk = Array.IndexOf(m.Koltuk, email);
        m.Koltuk[koltuk] = null;
        MasaGonder(m, email, "RspCikanOyuncu", "UserSira", koltuk);
    }

    Masa MasaBul(string email)
    {
        return masalar.FirstOrDefault(m => Array.IndexOf(m.Koltuk, email) > 0);
    }

    List<Kullanici> Oyuncular(Masa m)
    {
        return m.Koltuk.Where(e => e != null).Select(e => kullanicilar[e]).ToList();
    }

    SFSObject MasaInfo(Masa m, int koltuk)
    {
        Kullanici u = m.Koltuk[koltuk] == null ? null : kullanicilar[m.Koltuk[koltuk]];
        return Nesne("NickName", u == null ? "Robot" : u.NickName, "Puan", u == null ? 0 : u.Puan, "OyuncuMasaNo", koltuk);
    }

    static SFSObject Skor(int sira, Kullanici u)
    {
        return Nesne("SIRA", sira, "NICK", u.NickName, "PUAN", u.Puan);
    }

    static TasHash Tas(ISFSObject p)
    {
        return new TasHash { Renk = p.GetUtfString("Renk"), Sayi = p.GetInt("Sayi"), Kat = p.GetInt("Kat") };
    }

    static SFSObject TasObj(TasHash t)
    {
        return Nesne("Renk", t.Renk, "Sayi", t.Sayi, "Kat", t.Kat, "Durum", t.Durum, "Okey", t.Okey);
    }

    static SFSObject Taslar(Hashtable h)
    {
        SFSObject d = new SFSObject();
        for (int i = 0; i < h.Count; i++) d.PutSFSObject(i.ToString(), TasObj((TasHash)h[i]));
        return d;
    }

    static SFSObject Nesne(params object[] d)
    {
        SFSObject o = new SFSObject();
        for (int i = 0; i < d.Length; i += 2)
        {
            string key = (string)d[i];
            if (d[i + 1] is int) o.PutInt(key, (int)d[i + 1]);
            else if (d[i + 1] is bool) o.PutBool(key, (bool)d[i + 1]);
            else if (d[i + 1] is string) o.PutUtfString(key, (string)d[i + 1]);
            else o.PutSFSObject(key, (ISFSObject)d[i + 1]);
        }
        return o;
    }

    void Gonder(Baglanti b, string cmd, params object[] d)
    {
        SFSObject m = new SFSObject();
        m.PutUtfString("t", "ext");
        m.PutUtfString("cmd", cmd);
        m.PutSFSObject("params", d.Length == 1 ? (SFSObject)d[0] : Nesne(d));
        b.Gonder(m);
    }

    // To the table's players, but the one left out.
    void MasaGonder(Masa m, string haric, string cmd, params object[] d)
    {
        foreach (Kullanici u in Oyuncular(m))
            if (u.Email != haric && u.Bag != null) Gonder(u.Bag, cmd, d);
    }
}
