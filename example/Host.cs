// The host: plays Unity's part. It builds the objects of the four scenes that the scripts look up,
// runs the frame loop (Start once, then FixedUpdate and Update) and takes one command a line:
// wait SECONDS, press METHOD, type PATH TEXT, drag FROM TO, show, pause, quit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A single Host owns the whole run. Its frame counter, level number and quit flag live here, and
/// each command, wait or level load goes through this one instance.
/// </summary>
public class Host
{
    /// <summary>
    /// Indexed by level number, these are the panel objects that Goster reports. Levels 0 and 3
    /// have none, so their panels line stays empty.
    /// </summary>
    static readonly string[][] Paneller = {
        new string[0],
        new[] { "Loading", "MailBox", "NickBox", "MsgBox" },
        new[] { "Loading", "MsgBox", "OyunBitis" },
        new string[0] };

    /// <summary>
    /// Holds the behaviours that have already had Start. HashSet.Add returns true only the first
    /// time, so Herkese calls Start once for each behaviour. SeviyeYukle clears it so the next
    /// level's behaviours start again.
    /// </summary>
    HashSet<MonoBehaviour> baslayanlar = new HashSet<MonoBehaviour>();
    public int Seviye { get; private set; }
    /// <summary>
    /// Set by the quit command or by a quit request seen in Kare. It ends both the Main loop and
    /// any Bekle in progress.
    /// </summary>
    public bool Bitti { get; private set; }

    /// <summary>
    /// The quit request and the clock are reset before the level is built, so a second Host does
    /// not inherit a quit or a time from an earlier one.
    /// </summary>
    public Host(int seviye = 0)
    {
        Application.CikisIstendi = false;
        Time.Sifirla();
        SeviyeYukle(seviye);
    }

    public static void Main()
    {
        Host host = new Host();
        string satir;
        // The loop ends at end of input or once Bitti is set. A command that throws, such as one
        // with a missing argument or a name GameObject.Find cannot resolve, prints "Bad command"
        // and reading goes on.
        while (!host.Bitti && (satir = Console.ReadLine()) != null)
        {
            try { host.Komut(satir); }
            catch (Exception e) { Console.WriteLine("Bad command: " + e.Message); }
        }
    }

    public void Komut(string satir)
    {
        // The line is split into at most three parts, so the text of "type" keeps its spaces. For
        // example, "type MsgBox/TxtBox hi there" gives "type", "MsgBox/TxtBox" and "hi there".
        string[] p = satir.Trim().Split(' ', 3);
        switch (p[0])
        {
            // InvariantCulture makes "0.5" parse the same in every locale. The command returns
            // without the extra frame because Bekle runs its own frames.
            case "wait": Bekle(double.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture)); return;
            // The message goes to the object carrying the scene script. It is wrapped in Guvenli,
            // so an exception from the script is printed like Unity's console rather than as a bad
            // command.
            case "press": Guvenli(() => Camera.main.gameObject.SendMessage(p[1])); break;
            case "type": GameObject.Find(p[1]).GetComponent<TextBox>().Text = p.Length > 2 ? p[2] : string.Empty; break;
            case "drag": Surukle(p[1], p[2]); break;
            case "show": Console.Write(Goster()); return;
            case "pause": Herkese("OnApplicationPause", true); break;
            case "quit": Herkese("OnApplicationQuit"); Bitti = true; return;
            case "": return;
            default: Console.WriteLine("Commands: wait SECONDS, press METHOD, type PATH TEXT, drag FROM TO, show, pause, quit"); return;
        }
        // press, type, drag and pause each get exactly one frame afterwards. That lets scripts
        // react in Update and lets a requested level change take effect.
        Kare();
    }

    public void Bekle(double saniye)
    {
        // The target is absolute. At Time.time 2.0, "wait 0.5" runs frames until Time.time reaches
        // 2.5. A zero or negative wait runs no frame at all.
        float son = Time.time + (float)saniye;
        while (!Bitti && Time.time < son)
        {
            Kare();
            // Each pass runs one frame and then sleeps 20 ms of real time.
            Thread.Sleep(20);
        }
    }

    // One frame: Start for new behaviours, FixedUpdate, Update; then the level asked for, or the quit.
    public void Kare()
    {
        Herkese("FixedUpdate");
        Herkese("Update");
        if (Application.CikisIstendi)
        {
            // A quit request wins over a level request made in the same frame, and it stops the
            // run after one OnApplicationQuit broadcast.
            Herkese("OnApplicationQuit");
            Bitti = true;
        }
        else if (Application.IstenenSeviye >= 0)
            SeviyeYukle(Application.IstenenSeviye);
    }

    void Herkese(string metod, params object[] args)
    {
        // The behaviours are taken as one array before any call, so objects created during this
        // pass are first reached in a later broadcast.
        foreach (MonoBehaviour mb in (MonoBehaviour[])Object.FindObjectsOfType(typeof(MonoBehaviour)))
        {
            if (mb == null) continue;
            // Start runs inside whichever broadcast first meets the behaviour, usually
            // FixedUpdate, but OnApplicationPause or OnApplicationQuit if that comes first. In
            // every case it runs before that broadcast's own call.
            if (baslayanlar.Add(mb)) Guvenli(() => GameObject.Cagir(mb, "Start"));
            // Null is checked again after Start, so a behaviour that Start leaves equal to null
            // gets no call for metod.
            if (mb != null) Guvenli(() => GameObject.Cagir(mb, metod, args));
        }
    }

    // An exception in a script is printed and the loop goes on, as in Unity's console.
    static void Guvenli(Action a)
    {
        try { a(); }
        catch (Exception e)
        {
            // Only the first stack-trace line is printed, as a location. A null trace gives an
            // empty location.
            string yer = (e.StackTrace ?? string.Empty).Split('\n')[0].Trim();
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + yer);
        }
    }

    // Mouse down on the top tile at FROM, the mouse moved to TO's position, mouse up.
    void Surukle(string nereden, string nereye)
    {
        Vector3 p = GameObject.Find(nereden).transform.position;
        // The window is under half a slot either way: 0.1325 against the 0.29 spacing across, and
        // 0.17 against the 0.4 spacing down. A tile in a neighbouring slot is therefore never
        // picked. Of the tiles in the window, the one with the smallest z comes first.
        TasSp tas = ((TasSp[])Object.FindObjectsOfType(typeof(TasSp)))
            .Where(t => Math.Abs(t.transform.position.x - p.x) < 0.1325 && Math.Abs(t.transform.position.y - p.y) < 0.17)
            .OrderBy(t => t.transform.position.z).FirstOrDefault();
        if (tas == null)
        {
            Console.WriteLine("No tile at " + nereden);
            return;
        }
        // The mouse is placed at FROM's world position for OnMouseDown. It is then moved to TO's
        // world position, where both OnMouseDrag (called once) and OnMouseUp happen.
        Input.mousePosition = p;
        Guvenli(() => GameObject.Cagir(tas, "OnMouseDown"));
        Input.mousePosition = GameObject.Find(nereye).transform.position;
        Guvenli(() => GameObject.Cagir(tas, "OnMouseDrag"));
        Guvenli(() => GameObject.Cagir(tas, "OnMouseUp"));
    }

    public string Goster()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("level " + Seviye);
        // A panel is listed only while its x is above -3. The scene builders park hidden panels at
        // x -8, -6 or -12 and Loading at 0, so moving a panel toward 0 makes it appear here.
        s.AppendLine("panels: " + string.Join(" ", Paneller[Seviye].Where(a => GameObject.Find(a).transform.position.x > -3)));
        foreach (tk2dTextMesh t in (tk2dTextMesh[])Object.FindObjectsOfType(typeof(tk2dTextMesh)))
            if (!string.IsNullOrEmpty(t.CommittedText)) s.AppendLine("text " + Yol(t.transform) + ": " + t.CommittedText);
        // The rack, piles and cursor are listed only for the table level, 2.
        if (Seviye != 2) return s.ToString();
        for (int i = 1; i < 21; i++)
        {
            GameObject tas = GameObject.Find("Yer" + i).GetComponent<TasYer>().TasObj;
            // Slots whose TasYer holds no object are left out.
            if (tas != null) s.AppendLine("Yer" + i + ": " + Tas(tas));
        }
        foreach (string tag in new[] { "TasAt5", "TasAt6", "TasAt7", "TasAt8", "Gosterge", "BitenTas" })
            s.AppendLine(tag + ": " + string.Join(" ", GameObject.FindGameObjectsWithTag(tag).OrderByDescending(g => g.transform.position.z).Select(Tas)));
        s.AppendLine("BosTas1: " + Tas(GameObject.Find("BosTas1")));
        s.AppendLine("cursor: " + string.Join(" ", new[] { "Alt", "Sag", "Ust", "Sol" }.Where(a => GameObject.Find("Imlecler/" + a).renderer.enabled)));
        return s.ToString();
    }

    static string Tas(GameObject g)
    {
        // Prints as name[SpriteName], the form used on every tile line of Goster.
        return g.name + "[" + g.GetComponent<tk2dSprite>().SpriteName + "]";
    }

    static string Yol(Transform t)
    {
        // Builds the path from the root down, for example "NickBox/TxtStatus".
        return t.parent == null ? t.name : Yol(t.parent) + "/" + t.name;
    }

    void SeviyeYukle(int seviye)
    {
        // Clearing the request first keeps Kare from loading the same level again on the next
        // frame.
        Application.IstenenSeviye = -1;
        foreach (GameObject g in (GameObject[])Object.FindObjectsOfType(typeof(GameObject)))
            Object.Destroy(g);
        // Without this, behaviours of the new level would never get Start.
        baslayanlar.Clear();
        Seviye = seviye;
        GameObject kamera = new GameObject("Main Camera");
        // The camera carries the level's script. This tag is what lets the press command's
        // Camera.main reach it.
        kamera.tag = "MainCamera";
        kamera.AddComponent<Camera>();
        // Level 0, 1 and 2 each get their own scene, and any other number builds the score scene.
        if (seviye == 0)
            kamera.AddComponent<TalsavelBan>();
        else if (seviye == 1)
        {
            kamera.AddComponent<MainScene>();
            Nesne("Loading", null, 0, 0, -5);
            Nesne("TxtBox", Nesne("MailBox", null, -8, 0, -2), 0, 0, 0).AddComponent<TextBox>();
            GameObject nick = Nesne("NickBox", null, -6, 0, -2);
            Nesne("TxtBox", nick, 0, 0, 0).AddComponent<TextBox>();
            Yazi("TxtStatus", nick, 0, 0.3f);
            Yazi("TxtBaslik", Nesne("MsgBox", null, -12, 0, -2), 0, 0.3f);
        }
        else if (seviye == 2)
            MasaSahnesi(kamera);
        else
        {
            kamera.AddComponent<SkorScene>();
            for (int i = 1; i < 12; i++)
            {
                // Rows 1 to 10 are Sira1 to Sira10 and row 11 is SiraBen. Each row is 0.25 lower,
                // so y runs from 1.25 down to -1.25, with three texts at x -1, 0 and 1.
                GameObject sira = Nesne(i == 11 ? "SiraBen" : "Sira" + i, null, 0, 1.5f - i * 0.25f, 0);
                Yazi("TxtSira", sira, -1, 0);
                Yazi("TxtNick", sira, 0, 0);
                Yazi("TxtSayi", sira, 1, 0);
            }
        }
    }

    void MasaSahnesi(GameObject kamera)
    {
        GameScene oyun = kamera.AddComponent<GameScene>();
        kamera.AddComponent<AudioSource>();
        // The tile template gets a TasSp and a tk2dSprite, the components Surukle searches for and
        // Goster reads.
        oyun.PrTas = GameObject.Prefab("PrTas");
        oyun.PrTas.AddComponent<TasSp>();
        oyun.PrTas.AddComponent<tk2dSprite>();

        // The rack: two rows of ten slots, 0.29 apart across and 0.4 apart down.
        for (int i = 0; i < 20; i++)
            Nesne("Yer" + (i + 1), null, -1.3f + (i % 10) * 0.29f, i < 10 ? -0.6f : -1.0f, 0).AddComponent<TasYer>();
        // The four piles sit at the corners of the table, at x ±1.2 and y 0 or 0.9.
        Nesne("TasAt5", null, 1.2f, 0, 0).AddComponent<TasYer>();
        Nesne("TasAt6", null, 1.2f, 0.9f, 0).AddComponent<TasYer>();
        Nesne("TasAt7", null, -1.2f, 0.9f, 0).AddComponent<TasYer>();
        Nesne("TasAt8", null, -1.2f, 0, 0).AddComponent<TasYer>();

        GameObject bos = Nesne("BosTas1", null, 0.098f, 1.29f, -3);
        // BosTas1 is a TasSp with Renk "Bos", placed at z -3, in front of the other tiles.
        bos.AddComponent<TasSp>().Renk = "Bos";
        bos.AddComponent<tk2dSprite>();

        GameObject imlec = Nesne("Imlecler", null, 0, 0, -1);
        foreach (string yon in new[] { "Alt", "Sag", "Ust", "Sol" })
        {
            GameObject g = Nesne(yon, imlec, 0, 0, 0);
            // The arrows start disabled, so Goster's cursor line is empty until a script enables
            // one.
            g.AddComponent<Renderer>().enabled = false;
            g.AddComponent<ImlecAnim>();
        }
        for (int i = 1; i < 5; i++)
        {
            Yazi("TxtNick" + i, null, 0, 0);
            Yazi("TxtPuan" + i, null, 0, 0);
        }
        Yazi("TxtMasaPuan", null, 0, 1.6f);
        Yazi("TxtTasSayi", null, 0.098f, 1.55f);
        GameObject chat = Nesne("TxtChatYer", null, 0, 0, -1);
        for (int i = 1; i < 5; i++) Yazi("TxtChat" + i, chat, 0, 0);
        Nesne("TxtBox", Nesne("MsgBox", null, -4, 1, -5), 0, 0, 0).AddComponent<TextBox>();

        // Offsets of children are relative to this panel. For example, YanYer1 lands at world
        // (-9.3, 0.6, -100) and YanYer14 at (-6.7, 0.6, -100).
        GameObject bitis = Nesne("OyunBitis", null, -8, 1, -100);
        GameObject yanTasYer = Nesne("YanTasYer", bitis, 0, 0, 0);
        for (int i = 0; i < 14; i++) Nesne("YanYer" + (i + 1), yanTasYer, -1.3f + i * 0.2f, -0.4f, 0);
        Yazi("TxtTebrik", bitis, 0, 0.6f);
        Yazi("TxtKazanan", bitis, 0, 0.4f);
        Yazi("TxtPuan", bitis, 0, 0.2f);
        Yazi("TxtSure", bitis, 0, 0);
        Nesne("Loading", null, 0, 0, -5);
    }

    static GameObject Nesne(string ad, GameObject ust, float x, float y, float z)
    {
        GameObject g = new GameObject(ad);
        if (ust != null) g.transform.parent = ust.transform;
        // The world position is the parent's current position plus the offset. For example,
        // TxtStatus at (0, 0.3) under NickBox at (-6, 0, -2) ends up at (-6, 0.3, -2).
        g.transform.position = (ust == null ? new Vector3() : ust.transform.position) + new Vector3(x, y, z);
        return g;
    }

    static void Yazi(string ad, GameObject ust, float x, float y)
    {
        Nesne(ad, ust, x, y, 0).AddComponent<tk2dTextMesh>();
    }
}
