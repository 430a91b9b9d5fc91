/*
 * Runs one four-seat table of a networked piece game in a Unity scene. It joins a table through
 * Sfs2X extension requests and routes each server reply by its "cmd" string in OnExtension. The
 * replies rebuild the scene by placing PrTas copies into rack slots Yer1 to Yer20, discard piles
 * TasAt5 to TasAt8 and the indicator spot. Drags reach GameEvent through TasSp events, which move
 * pieces locally and report them to the server. Server seat numbers 1 to 4 are rotated around
 * MeMasaNo, so the local seat always shows in the same screen spot. Each frame, Update locks or
 * unlocks dragging from OyuncuSira and the rack count, and a finishing drop is checked by
 * TasGrupla and then PerKontrol.
 */
using UnityEngine;

using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

using System;
using System.Threading;
using System.Collections;

/// <summary>
/// Unity calls Start, Update, FixedUpdate and the application callbacks on this component. Every
/// other method runs from those calls, from a server reply or from a TasSp drag event.
/// </summary>
public class GameScene : MonoBehaviour {

    /// <summary>
    /// Name of the scene object and tag used for this seat's own discard pile. Start overwrites any
    /// inspector value with "TasAt5", which matches what YanTasYer(int) returns for the local
    /// seat's pile.
    /// </summary>
    public string          TasAtYer = string.Empty;
    /// <summary>
    /// Prefab instantiated for every piece. Each copy must carry a TasSp component, because every
    /// creation path calls GetComponent&lt;TasSp&gt;() right after Instantiate.
    /// </summary>
    public GameObject PrTas = null;

    /// <summary>
    /// Local game engine consulted only by the methods under the second "Client" marker
    /// (GostergeTas, YanTas, OyuncuTas, TasCek).
    /// </summary>
    GameEngine GameEng;
    /// <summary>
    /// Server seat number of this client, from RspMasaGir. Every seat-to-screen mapping (labels,
    /// piles, chat, cursor) is computed relative to it.
    /// </summary>
    int MeMasaNo;
    /// <summary>
    /// Sag, Ust and Sol seat numbers are the seats after MeMasaNo in order, wrapping after 4. They
    /// select which TxtNick/TxtPuan label pair a player's info or a leaving player's "Robot" text
    /// goes to.
    /// </summary>
    int SagOyuncuNo;
    int UstOyuncuNo;
    int SolOyuncuNo;
    /// <summary>
    /// Server-reported count shown by TasSayi every frame; refreshed by RspMasaSonDurum and by each
    /// discard reply.
    /// </summary>
    int MasaTasSayisi;
    int BaslaSira;
    /// <summary>
    /// Seat whose turn it is, as sent by the server. GETasAt sets it to 10, which matches no seat,
    /// so Update keeps moves locked until the next server reply writes a real seat back.
    /// </summary>
    int OyuncuSira;
    /// <summary>
    /// Edge flag for Update: set while moves are locked, so the first unlocked frame afterwards
    /// plays the sound and sends OrtaTasGetir exactly once.
    /// </summary>
    bool UpdateCalis;
    /// <summary>
    /// Group counter written by TasGrupla; after it runs, groups are numbered 0 through this value
    /// and OyunBitisOn checks every one of them.
    /// </summary>
    int Group;

    /// <summary>
    /// Rack snapshot built by TasGrupla, keyed 0..n-1 in slot order with each TasHash carrying its
    /// Group; PerKontrol reads it and GEOyunBitis sends it to the server.
    /// </summary>
    Hashtable BitisTasGrp;
    /// <summary>
    /// Table stake from RspPuanUpdate; GEOyunBitis reports it, doubled when the finishing piece is
    /// Okey.
    /// </summary>
    int MasaPuan;
    /// <summary>
    /// MsgStartTime and MsgRoundTimeLeft drive the 20-second countdown that EkranGec shows after a
    /// game ends.
    /// </summary>
    float MsgStartTime;
    float MsgRoundTimeLeft;
    /// <summary>
    /// While true, Update calls EkranGec every frame; set by RspOyunBitis, cleared by DevamEt.
    /// </summary>
    bool EkranGecBol;
    /// <summary>
    /// Pool of drawable pieces from RspOrtaTas, keyed by int 0..n-1 so RasgeleTas can index it with
    /// a random number below Count.
    /// </summary>
    Hashtable OTasData;

    /// <summary>
    /// Static handle to the Android plugin singleton; each use re-fetches it through
    /// CallStatic("instance") before calling ReklamKapat or ReklamAc.
    /// </summary>
    static AndroidJavaObject andPlugin = null;
    /// <summary>
    /// Kept non-null from Start onward because Update reads keyboard.active on every frame.
    /// </summary>
    TouchScreenKeyboard keyboard;

    void Start()
    {
        // Keeps the device screen on for the whole table session.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Forces a fixed 1.67 aspect ratio on this camera whatever the device's screen shape, so
        // the hard-coded positions used below line up.
        this.camera.aspect = 1.67f;

        AndroidJavaClass jc = new AndroidJavaClass("torvivan.okeyon.main.PluginAndroid");
        andPlugin = jc.CallStatic<AndroidJavaObject>("instance");
        andPlugin.Call("ReklamKapat");

        // Created and immediately deactivated only so the keyboard field is never null; OpenBoard
        // replaces it with a real opened keyboard.
        keyboard = new TouchScreenKeyboard(string.Empty, TouchScreenKeyboardType.Default, true, true, false, false, string.Empty);
        keyboard.active = false;

        // The reply listener is registered before MasaGir is sent, so the RspMasaGir answer cannot
        // arrive with no handler attached.
        InitSmart();

        SFSObject objOut = new SFSObject();
        objOut.PutUtfString("Cmd", "MasaGir");
        objOut.PutUtfString("Email", SharedCls.Email);
        // Starts the join chain: RspMasaGir answers, then sends three more requests whose replies
        // fill the labels, piles and rack.
        SharedCls.SmFox.Send(new ExtensionRequest("MasaHand", objOut));

        // BosTas1 is the draw-pile piece; its drag events reach GameEvent as "TasCek" and lead to
        // GETasCek.
        TasSp t = GameObject.Find("BosTas1").GetComponent<TasSp>();
        t.Events += new TasSp.EventHandler(this.GameEvent);

        this.TasAtYer = "TasAt5";
    }

    void FixedUpdate()
    {
        // Sfs2X queues incoming events and dispatches them when ProcessEvents is called, so
        // OnExtension and every Rsp handler run on Unity's main thread here, at the fixed-update
        // rate.
        SharedCls.SmFox.ProcessEvents();
    }

    public void OnApplicationQuit()
    {
        // Disconnecting on quit frees this client's seat on the server side of the connection.
        SharedCls.SmFox.Disconnect();
    }

    // Called when app is paused/unpaused
    void OnApplicationPause(bool Pause) { if (Pause == true) Close(); }

    /// <summary>
    /// InitSmart and UnInitSmart must stay paired; Close and EkranGec remove the listener before or
    /// while leaving the scene.
    /// </summary>
    void InitSmart()
    {
        SharedCls.SmFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtension);
    }

    void UnInitSmart()
    {
        SharedCls.SmFox.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtension);
    }

    void Update()
    {
        // Runs the end-of-game countdown until DevamEt clears the flag.
        if (this.EkranGecBol == true)
            this.EkranGec();

        // Locked when the rack already holds more than 14 "Oyuncu" pieces (the player has drawn
        // and must discard) or when it is another seat's turn. Example: after the previous seat's
        // discard, RspRobotTasAt sets OyuncuSira to MeMasaNo while the rack holds 14, so this
        // frame unlocks.
        if (this.IstakaTasSayisi() > 14 || OyuncuSira != this.MeMasaNo)
        {
            this.HareketKilit();
            this.UpdateCalis = true;
        }else{
            // Only on the first unlocked frame after a locked one: the sound plays and a fresh
            // draw pool is requested, which RspOrtaTas stores in OTasData before the player can
            // drag BosTas1.
            if (this.UpdateCalis == true)
            {
                this.audio.Play();
                SFSObject objOut = new SFSObject();
                objOut.PutUtfString("Cmd", "OrtaTasGetir");
                objOut.PutUtfString("MasaName", SharedCls.MasaName);
                SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", objOut));

                this.UpdateCalis = false;
            }

            // Re-enabled every unlocked frame, so pieces added to TasAt8 while unlocked become
            // draggable on the next frame.
            this.HareketAc();
        }
        // Redraws the remaining-piece count every frame from MasaTasSayisi.
        this.TasSayi();

        // While the system keyboard is open, its text is mirrored into the message box each frame,
        // so MsgPost sends what was typed.
        if (keyboard.active)
            (GameObject.Find("MsgBox").transform.FindChild("TxtBox")).GetComponent<TextBox>().Text = keyboard.text;
    }

    // ******************************* Server Rsp ******************************

    void OnExtension(BaseEvent evt)
    {
        // Sfs2X extension responses carry the command name under "cmd" and the payload object
        // under "params".
        string cmd = (string)evt.Params["cmd"];
        SFSObject dataObj = (SFSObject)evt.Params["params"];

        // Exact string match chooses one handler; a command matching none of these branches is
        // ignored.
        if (cmd == "RspMasaGir") this.RspMasaGir(dataObj);
        else if (cmd == "MasaOyuncuEmail") this.MasaOyuncuEmail(dataObj);
        else if (cmd == "RspUserMasaInfo") this.RspUserMasaInfo(dataObj);
        else if (cmd == "RspMasaSonDurum") this.RspMasaSonDurum(dataObj);
        else if (cmd == "RspOyuncuTas") this.RspOyuncuTas(dataObj);
        else if (cmd == "RspOrtaTasGetir") this.RspOrtaTas(dataObj.GetSFSObject("OTasData"));
        else if (cmd == "RspRobotTasAt") this.RspRobotTasAt(dataObj);
        else if (cmd == "RspOyuncuTasAt") this.RspOyuncuTasAt(dataObj);
        else if (cmd == "RspYanTasCek") this.RspYanTasCek(dataObj);
        else if (cmd == "RspCikanOyuncu") this.RspCikanOyuncu(dataObj);
        else if (cmd == "RspUserMesaj") this.RspUserMesaj(dataObj);
        else if (cmd == "RspOyunBitis") this.RspOyunBitis(dataObj);
        else if (cmd == "RspYeniOyun") this.DevamEt();
        else if (cmd == "RspPuanUpdate") {
            
            // The stake arrives here, is kept for GEOyunBitis and is shown on TxtMasaPuan.
            this.MasaPuan = dataObj.GetInt("Puan");
            GameObject TxtMasaPuan = GameObject.Find("TxtMasaPuan");
            tk2dTextMesh Txt = TxtMasaPuan.GetComponent<tk2dTextMesh>();

            Txt.text = this.MasaPuan.ToString();
            Txt.Commit();
        }
    }

    void RspMasaGir(ISFSObject data)
    {
        // MasaName goes into shared state because nearly every later request sends it to identify
        // the table.
        SharedCls.MasaName = data.GetUtfString("MasaName");
        this.MeMasaNo = data.GetInt("MeMasaNo");

        /********** Sıra sol üst alt sağ olacak şekilde sıralanır **********/
        if (this.MeMasaNo == 1)
        {
            // Example: MeMasaNo 3 gives Sag 4, Ust 1, Sol 2, so the three others are always the
            // next seats in turn order. A MeMasaNo outside 1 to 4 leaves all three unchanged.
            this.SagOyuncuNo = 2;
            this.UstOyuncuNo = 3;
            this.SolOyuncuNo = 4;
        }
        else if (this.MeMasaNo == 2)
        {
            this.SagOyuncuNo = 3;
            this.UstOyuncuNo = 4;
            this.SolOyuncuNo = 1;
        }
        else if (this.MeMasaNo == 3)
        {
            this.SagOyuncuNo = 4;
            this.UstOyuncuNo = 1;
            this.SolOyuncuNo = 2;
        }
        else if (this.MeMasaNo == 4)
        {
            this.SagOyuncuNo = 1;
            this.UstOyuncuNo = 2;
            this.SolOyuncuNo = 3;
        }

        /* Kendi Puan Dusmesini Sagla */
        SFSObject objOut = new SFSObject();
        // The same PuanUpdate with Dus true and Puan 0 is sent again by DevamEt at the start of
        // each new round.
        objOut.PutUtfString("Cmd", "PuanUpdate");
        objOut.PutUtfString("Email", SharedCls.Email);
        objOut.PutUtfString("MasaName", SharedCls.MasaName);
        objOut.PutBool("Dus", true);
        objOut.PutInt("Puan", 0);
        SharedCls.SmFox.Send(new ExtensionRequest("UserHand", objOut));

        /* Masadaki Gerekli Kullanıcı Bilgilerini Getir */
        objOut = new SFSObject();
        // Answered by the server, possibly through MasaOyuncuEmail prompts, with RspUserMasaInfo
        // replies that fill the name and score labels.
        objOut.PutUtfString("Cmd", "GirenMasaUserInfo");
        objOut.PutUtfString("Email", SharedCls.Email);
        objOut.PutUtfString("MasaName", SharedCls.MasaName);
        SharedCls.SmFox.Send(new ExtensionRequest("UserHand", objOut));

        objOut = new SFSObject();
        // The MasaSonDurum reply (RspMasaSonDurum) sends the rack request, so the rack is always
        // built after the piles and indicator.
        objOut.PutUtfString("Cmd", "MasaSonDurum");
        objOut.PutUtfString("MasaName", SharedCls.MasaName);
        SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", objOut));
    }

    /// <summary>
    /// The server sends another player's Email. The client asks for that player's info with
    /// MasaUserInfo, and the answer comes back as RspUserMasaInfo.
    /// </summary>
    void MasaOyuncuEmail(ISFSObject data)
    {
        SFSObject objOut = new SFSObject();
        objOut.PutUtfString("Cmd", "MasaUserInfo");
        objOut.PutUtfString("Email", data.GetUtfString("Email"));
        SharedCls.SmFox.Send(new ExtensionRequest("UserHand", objOut));
    }

    /// <summary>
    /// The own label pair (suffix 1) is matched by NickName, the others by seat number, so a
    /// nickname equal to this player's would also land in slot 1. A seat matching none of the three
    /// leaves every label unchanged.
    /// </summary>
    void RspUserMasaInfo(ISFSObject data)
    {
        string NickName = data.GetUtfString("NickName");
        int Puan = data.GetInt("Puan");
        int OyuncuMasaNo = data.GetInt("OyuncuMasaNo");

        if (SharedCls.NickName == NickName)
        {
            GameObject TxtNick = GameObject.Find("TxtNick1");
            tk2dTextMesh TxtN = TxtNick.GetComponent<tk2dTextMesh>();

            TxtN.text = NickName;
            TxtN.Commit();

            GameObject TxtPuan = GameObject.Find("TxtPuan1");
            tk2dTextMesh TxtP = TxtPuan.GetComponent<tk2dTextMesh>();

            TxtP.text = Puan.ToString();
            TxtP.Commit();
        }
        else if (SagOyuncuNo == OyuncuMasaNo)
        {
            GameObject TxtNick = GameObject.Find("TxtNick2");
            tk2dTextMesh TxtN = TxtNick.GetComponent<tk2dTextMesh>();

            TxtN.text = NickName;
            TxtN.Commit();

            GameObject TxtPuan = GameObject.Find("TxtPuan2");
            tk2dTextMesh TxtP = TxtPuan.GetComponent<tk2dTextMesh>();

            TxtP.text = Puan.ToString();
            TxtP.Commit();
        }
        else if (UstOyuncuNo == OyuncuMasaNo)
        {
            GameObject TxtNick = GameObject.Find("TxtNick3");
            tk2dTextMesh TxtN = TxtNick.GetComponent<tk2dTextMesh>();

            TxtN.text = NickName;
            TxtN.Commit();

            GameObject TxtPuan = GameObject.Find("TxtPuan3");
            tk2dTextMesh TxtP = TxtPuan.GetComponent<tk2dTextMesh>();

            TxtP.text = Puan.ToString();
            TxtP.Commit();
        }
        else if (SolOyuncuNo == OyuncuMasaNo)
        {
            GameObject TxtNick = GameObject.Find("TxtNick4");
            tk2dTextMesh TxtN = TxtNick.GetComponent<tk2dTextMesh>();

            TxtN.text = NickName;
            TxtN.Commit();

            GameObject TxtPuan = GameObject.Find("TxtPuan4");
            tk2dTextMesh TxtP = TxtPuan.GetComponent<tk2dTextMesh>();

            TxtP.text = Puan.ToString();
            TxtP.Commit();
        }
    }

    void RspMasaSonDurum(ISFSObject data)
    {
        /* Gösterge Taşı Çek */
        OnGostergeTas(data.GetSFSObject("GostergeTas"));

        /*** Yan Taş ***/
        OnYanTas(data.GetSFSObject("5"),5);
        // Server pile numbers 5 to 8 are passed as Durum, and OnYanTas rotates each into the local
        // TasAt name through YanTasYer(int).
        OnYanTas(data.GetSFSObject("6"),6);
        OnYanTas(data.GetSFSObject("7"),7);
        OnYanTas(data.GetSFSObject("8"),8);

        // OyuncuSira must be set before ImlecRun, because ImlecName reads it to pick the cursor.
        this.MasaTasSayisi = data.GetInt("TasSayisi");
        this.BaslaSira = data.GetInt("BaslaSira");
        this.OyuncuSira = data.GetInt("OyuncuSira");

        /* İmleci çalıştır */
        this.ImlecRun();

        // Requesting the rack last means RspOyuncuTas, which hides the loading screen, arrives
        // after the table state is drawn.
        SFSObject objOut = new SFSObject();
        objOut.PutUtfString("Cmd", "OyuncuTas");
        objOut.PutUtfString("MasaName", SharedCls.MasaName);
        objOut.PutInt("OyuncuNo", this.MeMasaNo);
        SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", objOut));
    }

    void RspOyuncuTas(ISFSObject data)
    {
        // Destroys the whole previous rack first, so repeated replies rebuild it rather than
        // adding to it.
        this.ClearTasSpTag("Oyuncu");

        ISFSObject TasData = data.GetSFSObject("TasData");

        // Entries are keyed "0", "1", ... and entry i goes to slot Yer(i+1); 15 entries fill Yer1
        // through Yer15, and slots above 20 do not exist.
        for (int i = 0; i < TasData.Size(); i++)
        {
            ISFSObject odata = TasData.GetSFSObject(i.ToString());
            GameObject Y = GameObject.Find("Yer" + (i + 1));
            TasYer Ty = Y.GetComponent<TasYer>();

            GameObject obj = Instantiate(this.PrTas, new Vector3(Ty.transform.position.x, Ty.transform.position.y, -2), Quaternion.identity) as GameObject;
            // Object names follow Renk + Sayi + "-" + Kat; a Renk of R, Sayi 7 and Kat 2 gives
            // "R7-2".
            obj.name = odata.GetUtfString("Renk") + odata.GetInt("Sayi") + "-" + odata.GetInt("Kat");
            obj.tag = "Oyuncu";

            TasSp Ts = obj.GetComponent<TasSp>();
            Ts.Renk = odata.GetUtfString("Renk");
            Ts.Sayi = odata.GetInt("Sayi");
            Ts.Kat = odata.GetInt("Kat");
            Ts.Durum = odata.GetInt("Durum");
            Ts.Okey = odata.GetBool("Okey");
            Ts.Yer = Y.name;
            Ts.dragable = true;

            // The slot keeps a back reference; YerBul, BosYerBul and TasGrupla decide occupancy
            // only from TasObj, not from piece positions.
            Ty.TasObj = obj;

            // Subscribing lets dragging this piece reach GameEvent as "TasAtYer" (discard) or
            // "OyunBitis" (finish).
            Ts.Events += new TasSp.EventHandler(this.GameEvent);
        }

        // Hidden here because the rack is the last part of the table state to arrive, both at join
        // and after DevamEt.
        this.HideLoading();
    }

    void RspOrtaTas(ISFSObject data)
    {
        // A new table replaces the old pool entirely; keys are the loop index so they stay dense
        // from 0 to Count-1.
        this.OTasData = new Hashtable();
        for (int i = 0; i < data.Size(); i++)
        {
            ISFSObject Dt = data.GetSFSObject(i.ToString());

            TasHash od = new TasHash();
            od.Renk = Dt.GetUtfString("Renk");
            od.Sayi = Dt.GetInt("Sayi");
            od.Kat = Dt.GetInt("Kat");
            od.Durum = Dt.GetInt("Durum");
            od.Gosterge = false;
            od.Okey = Dt.GetBool("Okey");
            od.Sira = 0;

            // Duplicate keys cannot occur since i is unique per call, so Add never throws here.
            this.OTasData.Add(i, od);
        }
    }

    void RspRobotTasAt(ISFSObject data)
    {
        // This reply uses the key "OyunSira", unlike RspMasaSonDurum's "OyuncuSira".
        this.OyuncuSira = data.GetInt("OyunSira");
        this.MasaTasSayisi = data.GetInt("TasSayisi");

        ISFSObject TasData = data.GetSFSObject("AtTasData");

        /* İmleci çalıştır */
        this.ImlecRun();

        // When the finished turn was this seat's, the server played it, so the piece must leave
        // this rack. Otherwise another seat discarded, and the piece is only added to that seat's
        // pile.
        if (data.GetInt("OncekiSira") == this.MeMasaNo)
        {
            if (data.GetBool("OrtaCek") == true)
            {
                // The draw is placed before the discard because TasBul searches "Oyuncu" pieces,
                // and the discarded piece may be the one just drawn.
                this.OnRobotOrtaTasCek(data.GetSFSObject("OrtaCekData"));
                this.OnRobotTasAt(TasData);
            }
            else
            {
                this.OnRobotTasAt(TasData);
            }
        }
        else
        {
            this.OnRobotYanTas(TasData, data.GetInt("TasAtNo"));
        }
    }

    void RspOyuncuTasAt(ISFSObject data)
    {
        this.OyuncuSira = data.GetInt("OyunSira");
        this.MasaTasSayisi = data.GetInt("TasSayisi");

        /* İmleci çalıştır */
        this.ImlecRun();

        // Shows another player's discard on the pile chosen by TasAtNo; this seat's own discards
        // were already moved locally by GETasAt.
        this.OnRobotYanTas(data.GetSFSObject("AtTasData"), data.GetInt("TasAtNo"));
    }

    void RspYanTasCek(ISFSObject data)
    {
        // TumTasBul searches every TasSp in the scene, so the piece taken by another seat is
        // removed from whichever pile shows it.
        GameObject obj = this.TumTasBul(data.GetUtfString("Renk"), data.GetInt("Sayi"), data.GetInt("Kat"));
        Destroy(obj);
    }

    void RspCikanOyuncu(ISFSObject data)
    {
        // Only the three other seats are handled, and a departed seat's labels are changed to
        // "Robot" with a score of "0".
        int UserSira = data.GetInt("UserSira");

        if (SagOyuncuNo == UserSira)
        {
            GameObject TxtNick = GameObject.Find("TxtNick2");
            tk2dTextMesh TxtN = TxtNick.GetComponent<tk2dTextMesh>();

            TxtN.text = "Robot";
            TxtN.Commit();

            GameObject TxtPuan = GameObject.Find("TxtPuan2");
            tk2dTextMesh TxtP = TxtPuan.GetComponent<tk2dTextMesh>();

            TxtP.text = "0";
            TxtP.Commit();
        }
        else if (UstOyuncuNo == UserSira)
        {
            GameObject TxtNick = GameObject.Find("TxtNick3");
            tk2dTextMesh TxtN = TxtNick.GetComponent<tk2dTextMesh>();

            TxtN.text = "Robot";
            TxtN.Commit();

            GameObject TxtPuan = GameObject.Find("TxtPuan3");
            tk2dTextMesh TxtP = TxtPuan.GetComponent<tk2dTextMesh>();

            TxtP.text = "0";
            TxtP.Commit();
        }
        else if (SolOyuncuNo == UserSira)
        {
            GameObject TxtNick = GameObject.Find("TxtNick4");
            tk2dTextMesh TxtN = TxtNick.GetComponent<tk2dTextMesh>();

            TxtN.text = "Robot";
            TxtN.Commit();

            GameObject TxtPuan = GameObject.Find("TxtPuan4");
            tk2dTextMesh TxtP = TxtPuan.GetComponent<tk2dTextMesh>();

            TxtP.text = "0";
            TxtP.Commit();
        }
    }

    void RspUserMesaj(ISFSObject data)
    {
        // MsgYerName turns the sender's seat into the local chat label, so the message appears
        // next to that player.
        string Yer = this.MsgYerName(data.GetInt("UserSira"));

        GameObject TxtMesaj = (GameObject.Find("TxtChatYer").transform.FindChild(Yer)).gameObject;
        tk2dTextMesh Txt = TxtMesaj.GetComponent<tk2dTextMesh>();

        Txt.text = data.GetUtfString("Mesaj");
        Txt.Commit();
    }

    void RspOyunBitis(ISFSObject data)
    {
        // Starts the 20-second countdown: Update now calls EkranGec each frame until DevamEt runs
        // or the scene is left.
        this.EkranGecBol = true;

        this.MsgStartTime = Time.time;
        this.MsgRoundTimeLeft = 0f;

        AndroidJavaClass jc = new AndroidJavaClass("torvivan.okeyon.main.PluginAndroid");
        andPlugin = jc.CallStatic<AndroidJavaObject>("instance");
        andPlugin.Call("ReklamAc");

        GameObject BitisTxt = GameObject.Find("OyunBitis");
        // The result panel is moved into view at x 0; DevamEt hides it again by moving it to x -8.
        BitisTxt.transform.position = new Vector3(0f, 1f, -100f);

        GameObject TxtTebrik = GameObject.Find("TxtTebrik");
        tk2dTextMesh Tebrik = TxtTebrik.GetComponent<tk2dTextMesh>();

        GameObject TxtKazanan = GameObject.Find("TxtKazanan");
        tk2dTextMesh Kazanan = TxtKazanan.GetComponent<tk2dTextMesh>();

        GameObject TxtPuan = GameObject.Find("TxtPuan");
        tk2dTextMesh Puan = TxtPuan.GetComponent<tk2dTextMesh>();

        // The winner is decided by comparing the server's UserSira with this seat's number.
        if (data.GetInt("UserSira") == this.MeMasaNo)
        {
            Tebrik.text = "Tebrikler Kazandiniz.";
            Tebrik.Commit();
        }
        else
        {
            Tebrik.text = "Uzgunum Kaybettiniz.";
            Tebrik.Commit();
        }

        Kazanan.text = "Kazanan : " + data.GetUtfString("NickName");
        Kazanan.Commit();

        Puan.text = "Kazanilan Puan : " + data.GetInt("Puan").ToString();
        Puan.Commit();

        ISFSObject TasData = data.GetSFSObject("TasData");

        for (int i = 0; i < TasData.Size(); i++)
        {
            ISFSObject odata = TasData.GetSFSObject(i.ToString());
            // The winner's pieces are laid into the panel's YanYer1, YanYer2, ... children in key
            // order.
            GameObject Y = ((GameObject.Find("OyunBitis").transform.FindChild("YanTasYer")).transform.FindChild("YanYer" + (i + 1))).gameObject;

            GameObject obj = Instantiate(this.PrTas, new Vector3(Y.transform.position.x, Y.transform.position.y, -2), Quaternion.identity) as GameObject;
            // Parenting to the panel makes them move with it; the position is then set again at z
            // -200 so they draw in front of the panel.
            obj.transform.parent = (GameObject.Find("OyunBitis")).transform;
            obj.transform.position = new Vector3(Y.transform.position.x, Y.transform.position.y, -200);

            obj.name = odata.GetUtfString("Renk") + odata.GetInt("Sayi") + "-" + odata.GetInt("Kat");
            // Tagged "BitenTas", so these neither count as rack pieces nor get cleared by the rack
            // or pile clears; DevamEt destroys them.
            obj.tag = "BitenTas";

            TasSp Ts = obj.GetComponent<TasSp>();
            Ts.Renk = odata.GetUtfString("Renk");
            Ts.Sayi = odata.GetInt("Sayi");
            Ts.Kat = odata.GetInt("Kat");
            Ts.Durum = odata.GetInt("Durum");
            Ts.Okey = odata.GetBool("Okey");

            Ts.dragable = true;
        }

        // Moves the first object tagged "BitTas" to a fixed spot on the panel; GEOyunBitis gives
        // that tag to the winning client's finishing piece.
        GameObject.FindGameObjectWithTag("BitTas").transform.position = new Vector3(0.03f, 1.67f, -20f);
    }

    void OnGostergeTas(ISFSObject data)
    {
        // Removes the previous indicator so a repeated table-state reply does not stack copies.
        this.ClearTasSpTag("Gosterge");

        for (int i = 0; i < data.Size(); i++)
        {
            ISFSObject odata = data.GetSFSObject(i.ToString());

            // Every entry is placed at the same fixed spot and is not draggable; TasGrupla later
            // reads the first "Gosterge"-tagged object as the indicator.
            GameObject obj = Instantiate(this.PrTas, new Vector3(-0.158f, 1.29f, -2f), Quaternion.identity) as GameObject;
            obj.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
            obj.name = odata.GetUtfString("Renk") + odata.GetInt("Sayi") + "-" + odata.GetInt("Kat");
            obj.tag = "Gosterge";

            TasSp Ts = obj.GetComponent<TasSp>();
            Ts.Renk = odata.GetUtfString("Renk");
            Ts.Sayi = odata.GetInt("Sayi");
            Ts.Kat = odata.GetInt("Kat");
            Ts.Durum = odata.GetInt("Durum");
            Ts.Gosterge = true;
            Ts.dragable = false;
        }
    }

    void OnRobotYanTas(ISFSObject data, int Durum)
    {
        // Rotates the server pile number into the local pile name. Example: with MeMasaNo 2,
        // server pile 5 (seat 1's) shows at TasAt8.
        int Yer = this.YanTasYer(Durum);
        GameObject Oyuncu = GameObject.Find("TasAt" + Yer);

        if (Yer != 0)
        {
            // Existing pieces on the pile are pushed back to z -1 and locked, so the new piece at
            // z -2 is the only one HareketAc can unlock on TasAt8.
            GameObject[] objArr = GameObject.FindGameObjectsWithTag("TasAt" + Yer);
            for (int i = 0; i < objArr.Length; i++)
            {
                objArr[i].transform.position = new Vector3(objArr[i].transform.position.x, objArr[i].transform.position.y, -1f);
                objArr[i].GetComponent<TasSp>().dragable = false;
            }
        }

        GameObject obj = Instantiate(this.PrTas, new Vector3(Oyuncu.transform.position.x, Oyuncu.transform.position.y, -2f), Quaternion.identity) as GameObject;
        obj.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
        obj.name = data.GetUtfString("Renk") + data.GetInt("Sayi") + "-" + data.GetInt("Kat");
        obj.tag = "TasAt" + Yer;

        TasSp Ts = obj.GetComponent<TasSp>();
        Ts.Renk = data.GetUtfString("Renk");
        Ts.Sayi = data.GetInt("Sayi");
        Ts.Kat = data.GetInt("Kat");
        Ts.Durum = data.GetInt("Durum");
        Ts.Okey = data.GetBool("Okey");
        Ts.dragable = false;
        // Subscribed so that, on TasAt8, dragging this piece reaches GameEvent as "TasYanCek".
        Ts.Events += new TasSp.EventHandler(this.GameEvent);
    }

    void OnYanTas(ISFSObject data, int Durum)
    {
        int Yer = this.YanTasYer(Durum);
        GameObject Oyuncu = GameObject.Find("TasAt" + Yer);

        // This is a full rebuild from the table snapshot, so the pile is cleared before its pieces
        // are recreated.
        this.ClearTasSpTag("TasAt" + Yer);

        for (int i = 0; i < data.Size(); i++)
        {
            ISFSObject odata = data.GetSFSObject(i.ToString());

            // Pieces are placed at z -3, which HareketAc's z == -2 test never unlocks; only a
            // later OnRobotYanTas piece becomes takeable.
            GameObject obj = Instantiate(this.PrTas, new Vector3(Oyuncu.transform.position.x, Oyuncu.transform.position.y, -3f), Quaternion.identity) as GameObject;
            obj.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
            obj.name = odata.GetUtfString("Renk") + odata.GetInt("Sayi") + "-" + odata.GetInt("Kat");
            obj.tag = "TasAt" + Yer;

            TasSp Ts = obj.GetComponent<TasSp>();
            Ts.Renk = odata.GetUtfString("Renk");
            Ts.Sayi = odata.GetInt("Sayi");
            Ts.Kat = odata.GetInt("Kat");
            Ts.Durum = odata.GetInt("Durum");
            Ts.Okey = odata.GetBool("Okey");
            Ts.dragable = false;
            Ts.Events += new TasSp.EventHandler(this.GameEvent);
        }
    }

    void OnRobotOrtaTasCek(ISFSObject data)
    {
        // The drawn piece goes into the lowest-numbered empty slot from Yer1 to Yer20.
        TasYer Ty = this.BosYerBul();

        GameObject obj = Instantiate(this.PrTas, new Vector3(Ty.transform.position.x, Ty.transform.position.y, -2f), Quaternion.identity) as GameObject;
        obj.name = data.GetUtfString("Renk") + data.GetInt("Sayi") + "-" + data.GetInt("Kat");
        obj.tag = "Oyuncu";

        TasSp Ts = obj.GetComponent<TasSp>();
        Ts.Renk = data.GetUtfString("Renk");
        Ts.Sayi = data.GetInt("Sayi");
        Ts.Kat = data.GetInt("Kat");
        Ts.Durum = data.GetInt("Durum");
        Ts.Okey = data.GetBool("Okey");
        Ts.Yer = Ty.name;
        Ts.dragable = true;

        Ty.TasObj = obj;

        Ts.Events += new TasSp.EventHandler(this.GameEvent);
    }

    void OnRobotTasAt(ISFSObject data)
    {
        // This moves an existing rack piece instead of creating one, so the rack count drops back
        // from 15 to 14.
        GameObject Y = GameObject.Find(this.TasAtYer);

        TasSp Ts = this.TasBul(data.GetUtfString("Renk"), data.GetInt("Sayi"), data.GetInt("Kat"));
        Ts.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
        Ts.transform.position = new Vector3(Y.transform.position.x, Y.transform.position.y, -3f);
        // Retagging removes the piece from "Oyuncu" counts and joins it to this seat's pile for
        // GETasAt's restacking.
        Ts.tag = this.TasAtYer;
        Ts.dragable = false;

        TasYer Ty = GameObject.Find(Ts.Yer).GetComponent<TasYer>();
        // The slot is freed so later drops and TasGrupla see it as empty.
        Ty.TasObj = null;
        Ts.Yer = string.Empty;
    }

    // ****************** Oyun Event ******************
    void GameEvent(string param, UnityEngine.Object obj)
    {
        // TasSp raises these strings after a drag; the object is the dragged piece's GameObject.
        if (param == "TasCek")
            this.GETasCek((GameObject)obj);
        else if (param == "TasAtYer")
            this.GETasAt((GameObject)obj);
        else if (param == "TasYanCek")
            this.GEYanTasCek((GameObject)obj);
        else if (param == "OyunBitis")
            this.GEOyunBitis((GameObject)obj);
    }

    void GEOyunBitis(GameObject GObj)
    {
        /* Taş Tablasına Geri Dönsün */
        GameObject Y = GameObject.Find(GObj.GetComponent<TasSp>().Yer);
        TasYer Ty = Y.GetComponent<TasYer>();
        Ty.TasObj = null;

        // The piece still carries the "Oyuncu" tag at this point, so a rack of 14 plus this piece
        // counts as 15 and passes the more-than-14 test.
        if (this.OyunBitisOn())
        {

            bool v = GObj.GetComponent<TasSp>().Okey;

            SFSObject objOut = new SFSObject();
            objOut.PutUtfString("Cmd", "PuanUpdate");
            objOut.PutUtfString("Email", SharedCls.Email);
            objOut.PutUtfString("MasaName", SharedCls.MasaName);
            objOut.PutBool("Dus", false);

            // Example: with MasaPuan 50, finishing on an Okey piece reports 100 and any other
            // piece reports 50.
            if (v == true)
                objOut.PutInt("Puan", this.MasaPuan * 2);
            else
                objOut.PutInt("Puan", this.MasaPuan);

            SharedCls.SmFox.Send(new ExtensionRequest("UserHand", objOut));
            /* Taş Tablasına Geri Dönsün */


            GameObject B = GameObject.Find("BosTas1");
            // The "BitTas" tag lets RspOyunBitis find this piece and move it onto the result
            // panel.
            GObj.tag = "BitTas";
            GObj.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
            GObj.transform.position = new Vector3(B.transform.position.x, B.transform.position.y, GObj.transform.position.z);

            int sira = 0;
            SFSObject TasObj = new SFSObject();
            SFSObject BitisObj = new SFSObject();

            BitisObj.PutUtfString("Cmd", "OyunBitis");
            BitisObj.PutUtfString("MasaName", SharedCls.MasaName);
            BitisObj.PutUtfString("NickName", SharedCls.NickName);
            BitisObj.PutInt("UserSira", MeMasaNo);

            // Each grouped piece is sent under keys "0", "1", ... with its Grup number, so the
            // server receives the same grouping PerKontrol accepted.
            for (int i = 0; i < this.BitisTasGrp.Count; i++)
            {
                TasHash t = (TasHash)this.BitisTasGrp[i];

                SFSObject TObj = new SFSObject();
                TObj.PutUtfString("Renk", t.Renk);
                TObj.PutInt("Sayi", t.Sayi);
                TObj.PutInt("Kat", t.Kat);
                TObj.PutInt("Durum", t.Durum);
                TObj.PutBool("Okey", t.Okey);
                TObj.PutInt("Grup", t.Group);

                TasObj.PutSFSObject(sira.ToString(), TObj);
                sira++;
            }

            BitisObj.PutSFSObject("TasData", TasObj);

            SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", BitisObj));
        }
        else
        {
            // An invalid finish puts the piece back into the slot it came from, restoring the link
            // and tag removed above.
            Ty.TasObj = GObj;
            GObj.tag = "Oyuncu";
            GObj.transform.position = new Vector3(Ty.transform.position.x, Ty.transform.position.y, GObj.transform.position.z);

        }
    }

    void GEYanTasCek(GameObject GObj)
    {
        // YerBul and YerBulName run the same hit test, so they agree on the same empty slot or
        // both report none.
        Vector3 v = this.YerBul(GObj.transform.position);
        string YerName = this.YerBulName(GObj.transform.position);

        if (YerName != string.Empty)
        {
            GObj.transform.position = new Vector3(v.x, v.y, -2f);
            // A piece taken from a pile gets the rack-sized scale instead of the smaller pile
            // scale.
            GObj.transform.localScale = new Vector3(1.15f, 1.1f, -2f);
            GObj.tag = "Oyuncu";

            TasSp T = GObj.GetComponent<TasSp>();
            T.Yer = YerName;

            GameObject Y = GameObject.Find(YerName);
            TasYer Ty = Y.GetComponent<TasYer>();
            Ty.TasObj = GObj;

            SFSObject objOut = new SFSObject();
            objOut.PutUtfString("Cmd", "YanTasCek");
            objOut.PutUtfString("MasaName", SharedCls.MasaName);
            objOut.PutUtfString("Email", SharedCls.Email);
            objOut.PutUtfString("Renk", T.Renk);
            objOut.PutInt("Sayi", T.Sayi);
            objOut.PutInt("Kat", T.Kat);
            // Durum carries this seat's number, telling the server which seat took the piece.
            objOut.PutInt("Durum", this.MeMasaNo);
            SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", objOut));
        }
        else
        {
            // A drop outside every empty slot snaps the piece back onto the TasAt8 pile position
            // at z -2, where HareketAc can unlock it again.
            GameObject Y = GameObject.Find("TasAt8");
            TasYer Ty = Y.GetComponent<TasYer>();
            GObj.transform.position = new Vector3(Ty.transform.position.x, Ty.transform.position.y, -2f);
        }
    }

    void GETasCek(GameObject GObj)
    {
        // With an empty pool, BosTas1 is moved back to its fixed spot and nothing is drawn.
        if (OTasData.Count <= 0)
        {
            GameObject B = GameObject.Find("BosTas1");
            B.transform.position = new Vector3(0.098f, 1.29f, -3f);
        }
        else
        {
            Vector3 v = this.YerBul(GObj.transform.position);
            string YerName = this.YerBulName(GObj.transform.position);

                // The random piece is chosen before the slot check; a piece is created only when
                // the drop lands on an empty slot.
                TasHash t = this.RasgeleTas();

                if (YerName != string.Empty)
                {
                    GameObject obj = Instantiate(this.PrTas, new Vector3(v.x, v.y, -2f), Quaternion.identity) as GameObject;
                    obj.name = t.Renk + t.Sayi + "-" + t.Kat;
                    obj.tag = "Oyuncu";

                    TasSp Ts = obj.GetComponent<TasSp>();
                    Ts.Renk = t.Renk;
                    Ts.Sayi = t.Sayi;
                    Ts.Kat = t.Kat;
                    // A drawn piece's Durum is set to this seat, and the same value goes to the
                    // server in SetOrtaTas.
                    Ts.Durum = this.MeMasaNo;
                    Ts.Okey = t.Okey;
                    Ts.dragable = true;
                    Ts.Yer = YerName;
                    Ts.Events += new TasSp.EventHandler(this.GameEvent);

                    GameObject Y = GameObject.Find(YerName);
                    TasYer Ty = Y.GetComponent<TasYer>();
                    Ty.TasObj = obj;

                    SFSObject objOut = new SFSObject();
                    objOut.PutUtfString("Cmd", "SetOrtaTas");
                    objOut.PutUtfString("MasaName", SharedCls.MasaName);
                    objOut.PutUtfString("Renk", Ts.Renk);
                    objOut.PutInt("Sayi", Ts.Sayi);
                    objOut.PutInt("Kat", Ts.Kat);
                    objOut.PutInt("Durum", Ts.Durum);
                    // Until the server sends a new pool, the drawn entry stays in OTasData,
                    // because RasgeleTas does not remove it.
                    SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", objOut));
                }
        }
    }

    void GETasAt(GameObject GObj)
    {
        // A discard is allowed only when the rack holds more than 14 pieces; otherwise the piece
        // returns to its slot.
        if (this.IstakaTasSayisi() > 14)
        {
            GameObject[] objArr = GameObject.FindGameObjectsWithTag(this.TasAtYer);
            int tasat = 0;

            for (int i = 0; i < objArr.Length; i++)
            {
                // The existing pile is renumbered to z -1, -2, ... and the new piece takes the
                // next value. Example: with three pieces on the pile they become -1, -2, -3 and
                // the new one gets -4.
                objArr[i].transform.position = new Vector3(objArr[i].transform.position.x, objArr[i].transform.position.y, ((i + 1) * -1));
                tasat++;
            }

            GameObject Y = GameObject.Find(this.TasAtYer);
            TasYer Ty = Y.GetComponent<TasYer>();

            TasSp Ts = GObj.GetComponent<TasSp>();

            GObj.transform.localScale = new Vector3(1.02f, 1.02f, 0f);
            Ts.transform.position = new Vector3(Ty.transform.position.x, Ty.transform.position.y, ((tasat + 1) * -1));
            Ts.dragable = false;
            GObj.tag = this.TasAtYer;

            GameObject objD = GameObject.Find(Ts.Yer);
            TasYer d = objD.GetComponent<TasYer>();
            d.TasObj = null;
            Ts.Yer = string.Empty;

            SFSObject objOut = new SFSObject();
            objOut.PutUtfString("Cmd", "OyuncuTasAt");
            objOut.PutUtfString("MasaName", SharedCls.MasaName);
            objOut.PutUtfString("Email", SharedCls.Email);
            objOut.PutUtfString("Renk", Ts.Renk);
            objOut.PutInt("Sayi", Ts.Sayi);
            objOut.PutInt("Kat", Ts.Kat);
            // Durum is this seat's own server pile number, 5 to 8, from YanTasYer().
            objOut.PutInt("Durum", this.YanTasYer());
            objOut.PutBool("Okey", Ts.Okey);

            // Moves stay locked and the turn cursor is moved by hand to the next seat, until the
            // server's reply sets the real turn through ImlecRun.
            this.OyuncuSira = 10;
            GameObject ImlecAlt = ((GameObject.Find("Imlecler").transform.FindChild("Alt")).gameObject);
            ImlecAlt.renderer.enabled = false;

            GameObject ImlecSag = ((GameObject.Find("Imlecler").transform.FindChild("Sag")).gameObject);
            ImlecSag.renderer.enabled = true;
            // The side cursor plays at 0.26, the same speed ImlecRun uses for side cursors.
            ImlecSag.GetComponent<ImlecAnim>().Play(0.26f);

            SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", objOut));
        }
        else
        {
            TasSp Ts = GObj.GetComponent<TasSp>();
            GameObject objD = GameObject.Find(Ts.Yer);
            TasYer d = objD.GetComponent<TasYer>();
            // A refused discard puts the piece back into its own slot at the rack depth of -2.
            Ts.transform.position = new Vector3(d.transform.position.x, d.transform.position.y, -2f);
        }
    }

    // ********************************************************** Oyun Event / GameEvent ************************************************
    bool OyunBitisOn()
    {
        // Finishing is only possible on this seat's turn and with more than 14 rack pieces, before
        // the discard.
        if (this.MeMasaNo == this.OyuncuSira && this.IstakaTasSayisi() > 14)
        {
            // TasGrupla must run first, since it rebuilds BitisTasGrp and Group, which the loop
            // and PerKontrol read.
            this.TasGrupla();

            // Groups run from 0 through Group inclusive; any single failing group rejects the
            // whole finish.
            for (int i = 0; i < this.Group + 1; i++)
            {
                if (this.PerKontrol(i) == false)
                    return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// PerKontrol accepts a run of one Renk in consecutive Sayi, where each Okey fills one gap. It
    /// also accepts one Sayi where no Renk repeats. Members of group dPer are collected in slot
    /// order. A group with 1 or 2 members fails, and an empty group passes.
    /// </summary>
    bool PerKontrol(int dPer)
    {
        Hashtable h = new Hashtable();
        int t = 0;

        for (int i = 0; i < this.BitisTasGrp.Count; i++)
        {
            TasHash hs = (TasHash)this.BitisTasGrp[i];
            if (hs.Group == dPer)
            {
                h.Add(t, hs);
                t++;
            }
        }

        if (h.Count < 3 && h.Count > 0)
            return false;

        string v = string.Empty;
        // BirRenk stays true only if every non-Okey member has the same Renk as the first non-Okey
        // member; Okey members are skipped.
        bool BirRenk = true;

        for (int i = 0; i < h.Count; i++)
        {
            TasHash ht = (TasHash)h[i];

            if (ht.Okey == false)
            {
                if (v != string.Empty)
                {
                    if (BirRenk == true)
                    {
                        if (v == ht.Renk)
                        {
                            BirRenk = true;
                        }
                        else
                        {
                            BirRenk = false;
                        }
                    }
                }
                else
                {
                    v = ht.Renk;
                }
            }
        }

        // A single-Renk group is checked as a run, and a mixed-Renk group as a set.
        if (BirRenk == true)
        {
            int OncekiSayi = 0;
            int Yon = 0;
            bool OkKontrol = false;

            // Counts, for each non-Okey member, the non-Okey members of a different Renk, and
            // rejects when more than one differs.
            for (int i = 0; i < h.Count; i++)
            {
                TasHash h1 = (TasHash)h[i];
                int ok = 0;

                for (int u = 0; u < h.Count; u++)
                {
                    TasHash h2 = (TasHash)h[u];
                    if (h1.Okey == false)
                    {
                        if (h2.Okey == false)
                        {
                            if (h1.Renk != h2.Renk)
                            {
                              MonoBehaviour.print(h1.Renk + "-" + h1.Sayi);
                                ok += 1;
                            }
                        }
                    }
                }

                if (ok > 1)
                    return false;

            }

            // Walks members in slot order. Each non-Okey Sayi must differ from the previous one by
            // 1, or by 2 when an Okey came between them. The first step fixes the direction: Yon 1
            // for rising, 2 for falling. A later step the other way fails.
            for (int i = 0; i < h.Count; i++)
            {
                TasHash ht = (TasHash)h[i];
                if (ht.Okey == false)
                {
                    if (OncekiSayi != 0)
                    {
                        int v1 = 0;
                        if (OkKontrol == false)
                            v1 = 1;
                        else
                            v1 = 2;

                        if (OncekiSayi + v1 == ht.Sayi)
                        {
                            if (Yon == 2)
                                return false;

                            Yon = 1;
                        }
                        else if (OncekiSayi - v1 == ht.Sayi)
                        {
                            if (Yon == 1)
                                return false;

                            Yon = 2;
                        }
                        else
                        {
                            // Wrap-around steps: a 1 followed by 13 counts as falling, and 13
                            // followed by 1 counts as rising. Example: 11, 12, 13, 1 passes as a
                            // rising run.
                            if (OncekiSayi == 1)
                            {
                                if (ht.Sayi + v1 == 14)
                                    Yon = 2;
                                else
                                    return false;
                            }
                            else if (ht.Sayi == 1)
                            {
                                if (OncekiSayi + v1 == 14)
                                    Yon = 1;
                                else
                                    return false;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }

                    OncekiSayi = ht.Sayi;
                    OkKontrol = false;
                }
                else
                {
                    OkKontrol = true;
                }
            }
        }
        else
        {
            // A non-Okey member's Renk may match only itself among non-Okeys (ok counts itself, so
            // 2 means a repeat). Example: R5, B5, Okey passes, while R5, R5, B5 fails.
            for (int i = 0; i < h.Count; i++)
            {
                TasHash h1 = (TasHash)h[i];
                int ok = 0;

                for (int u = 0; u < h.Count; u++)
                {
                    TasHash h2 = (TasHash)h[u];

                    if (h1.Renk == h2.Renk)
                    {
                        if (h1.Okey == false)
                        {
                            if (h2.Okey == false)
                            {
                                ok += 1;
                                MonoBehaviour.print("1453 - " + h1.Renk + "-" + h1.Sayi);
                            }

                        }
                    }
                }

                if (ok > 1)
                    return false;
            }

            // Every non-Okey member must then share one Sayi; son 0 marks that none has been seen
            // yet.
            int son = 0;
            for (int i = 0; i < h.Count; i++)
            {
                TasHash ht = (TasHash)h[i];
                if (ht.Okey == false)
                {
                    if (son != 0 && son != ht.Sayi)
                    {
                        return false;
                    }
                    son = ht.Sayi;
                }
            }
        }

        return true;
    }

    // Tas Bitis Kontrol

    void TasGrupla()
    {
        // The indicator supplies the value given to "Sahte" pieces below; FindGameObjectWithTag
        // returns only one object.
        GameObject objG = GameObject.FindGameObjectWithTag("Gosterge");
        TasSp Tg = objG.GetComponent<TasSp>();

        this.BitisTasGrp = new Hashtable();
        this.Group = 0;
        int u = 0;

        // Slots are read from Yer1 to Yer20. Every empty slot starts a new group, and so does
        // reaching Yer11, so the two halves of the rack never share a group. Example: pieces in
        // Yer1 to Yer3, Yer4 empty, pieces in Yer5 to Yer7 give groups 0 and 1.
        for (int i = 1; i < 21; i++)
        {
            GameObject obj = GameObject.Find("Yer" + i);
            TasYer Y = obj.GetComponent<TasYer>();

            if (i == 11)
                this.Group += 1;

            TasHash t;

            if (Y.TasObj != null)
            {
                // A "Sahte" piece is scored as the indicator's Renk with the next Sayi, 13
                // wrapping to 1, and as not Okey. Example: an indicator Sayi of 7 makes it 8.
                if (Y.TasObj.GetComponent<TasSp>().Renk == "Sahte")
                {
                    t = new TasHash();
                    t.Renk = Tg.Renk;

                    if (Tg.Sayi == 13)
                        t.Sayi = 1;
                    else
                        t.Sayi = Tg.Sayi + 1;

                    t.Kat = 1;
                    t.Okey = false;
                    t.Group = this.Group;
                }
                else
                {
                    t = new TasHash();
                    t.Renk = Y.TasObj.GetComponent<TasSp>().Renk;
                    t.Sayi = Y.TasObj.GetComponent<TasSp>().Sayi;
                    t.Kat = Y.TasObj.GetComponent<TasSp>().Kat;
                    t.Okey = Y.TasObj.GetComponent<TasSp>().Okey;
                    t.Group = this.Group;
                }
                this.BitisTasGrp.Add(u, t);
                u++;
            }
            else
            {
                // Consecutive empty slots can skip group numbers; the resulting empty groups pass
                // PerKontrol.
                this.Group += 1;
            }
        }
    }

    TasHash RasgeleTas()
    {
        // A new Random is made per call; Thread.Sleep(20) then blocks the calling thread, here
        // Unity's main thread, for 20 ms on every draw.
        System.Random r = new System.Random();
        // Next(Count) gives an index from 0 to Count-1, which matches the dense keys RspOrtaTas
        // writes.
        int t = r.Next(this.OTasData.Count);
        Thread.Sleep(20);
        return (TasHash)this.OTasData[t];
    }

    // ************************** Sol - Alt - Sag - Üst **************************
    int YanTasYer()
    {
        /********** Son Taş Atma *********/
        if (this.MeMasaNo == 1)
            return 5;
        else if (this.MeMasaNo == 2)
            return 6;
        else if (this.MeMasaNo == 3)
            return 7;
        else if (this.MeMasaNo == 4)
            return 8;

        // Seats 1 to 4 map to server piles 5 to 8 (seat + 4); any other MeMasaNo falls through to
        // 0.
        return 0;
    }

    /// <summary>
    /// Rotates a server pile number into a local TasAt number so this seat's own pile is always
    /// TasAt5, the next seat's TasAt6, and so on. The pile of the seat just before this one becomes
    /// TasAt8, the only pile GEYanTasCek takes from. Example: MeMasaNo 3 maps server 7 to 5 and
    /// server 6 to 8.
    /// </summary>
    int YanTasYer(int Yer)
    {
        /********** Yan Taşlar Atılsın *********/
        if (this.MeMasaNo == 1)
        {
            if (Yer == 5)
                return 5;
            else if (Yer == 6)
                return 6;
            else if (Yer == 7)
                return 7;
            else if (Yer == 8)
                return 8;
        }
        else if (this.MeMasaNo == 2)
        {
            if (Yer == 5)
                return 8;
            else if (Yer == 6)
                return 5;
            else if (Yer == 7)
                return 6;
            else if (Yer == 8)
                return 7;
        }
        else if (this.MeMasaNo == 3)
        {
            if (Yer == 5)
                return 7;
            else if (Yer == 6)
                return 8;
            else if (Yer == 7)
                return 5;
            else if (Yer == 8)
                return 6;
        }
        else if (this.MeMasaNo == 4)
        {
            if (Yer == 5)
                return 6;
            else if (Yer == 6)
                return 7;
            else if (Yer == 7)
                return 8;
            else if (Yer == 8)
                return 5;
        }

        return 0;
    }

    /// <summary>
    /// Uses the same rotation for chat labels: this seat's messages go to TxtChat1 (as MsgPost
    /// writes them) and the next seats to TxtChat2 to TxtChat4. An unknown seat gives an empty
    /// name.
    /// </summary>
    string MsgYerName(int pOyuncuNo)
    {
        if (this.MeMasaNo == 1)
        {
            if (pOyuncuNo == 1)
                return "TxtChat1";
            else if (pOyuncuNo == 2)
                return "TxtChat2";
            else if (pOyuncuNo == 3)
                return "TxtChat3";
            else if (pOyuncuNo == 4)
                return "TxtChat4";
        }
        else if (this.MeMasaNo == 2)
        {
            if (pOyuncuNo == 1)
                return "TxtChat4";
            else if (pOyuncuNo == 2)
                return "TxtChat1";
            else if (pOyuncuNo == 3)
                return "TxtChat2";
            else if (pOyuncuNo == 4)
                return "TxtChat3";
        }
        else if (this.MeMasaNo == 3)
        {
            if (pOyuncuNo == 1)
                return "TxtChat3";
            else if (pOyuncuNo == 2)
                return "TxtChat4";
            else if (pOyuncuNo == 3)
                return "TxtChat1";
            else if (pOyuncuNo == 4)
                return "TxtChat2";
        }
        else if (this.MeMasaNo == 4)
        {
            if (pOyuncuNo == 1)
                return "TxtChat2";
            else if (pOyuncuNo == 2)
                return "TxtChat3";
            else if (pOyuncuNo == 3)
                return "TxtChat4";
            else if (pOyuncuNo == 4)
                return "TxtChat1";
        }

        return string.Empty;
    }

    int IstakaTasSayisi()
    {
        // Counts every "Oyuncu"-tagged object, including a rack piece being dragged, since tags
        // change only when a drop is handled.
        GameObject[] objArr = GameObject.FindGameObjectsWithTag("Oyuncu");
        return objArr.Length;
    }

    Vector3 YerBul(Vector3 Pos)
    {
        for (int i = 1; i < 21; i++)
        {
            GameObject obj = GameObject.Find("Yer" + i);
            TasYer Y = obj.GetComponent<TasYer>();

            // XStart is the larger x bound and XEnd the smaller, likewise for y. Only empty slots
            // match, so a drop over an occupied slot falls through to the next slot or to no
            // match.
            if (Pos.x < Y.XStart && Pos.x > Y.XEnd && Pos.y < Y.YStart && Pos.y > Y.YEnd)
            {
                if (Y.TasObj == null)
                    return new Vector3(Y.transform.position.x, Y.transform.position.y, this.transform.position.z);
            }
        }

        // The zero vector also means "no slot", so callers check YerBulName's empty string
        // instead.
        return new Vector3(0f, 0f, 0f);
    }

    string YerBulName(Vector3 Pos)
    {
        for (int i = 1; i < 21; i++)
        {
            GameObject obj = GameObject.Find("Yer" + i);
            TasYer Y = obj.GetComponent<TasYer>();

            if (Pos.x < Y.XStart && Pos.x > Y.XEnd && Pos.y < Y.YStart && Pos.y > Y.YEnd)
            {
                if (Y.TasObj == null)
                    return obj.name;
            }
        }

        return string.Empty;
    }

    void HareketKilit()
    {
        TasSp B = GameObject.Find("BosTas1").GetComponent<TasSp>();
        // Locking covers the draw pile and every TasAt8 piece; rack pieces stay draggable whatever
        // the turn.
        B.dragable = false;

        GameObject[] obj = GameObject.FindGameObjectsWithTag("TasAt8");

        foreach (GameObject Ts in obj)
        {
            TasSp T = Ts.GetComponent<TasSp>();
            T.dragable = false;
        }
    }

    void HareketAc()
    {
        TasSp B = GameObject.Find("BosTas1").GetComponent<TasSp>();
        B.dragable = true;

        GameObject[] obj = GameObject.FindGameObjectsWithTag("TasAt8");

        foreach (GameObject Ts in obj)
        {
            TasSp T = Ts.GetComponent<TasSp>();

            // Only a TasAt8 piece at exactly z -2 is unlocked, which is the latest one added by
            // OnRobotYanTas. The exact float comparison holds because that depth is assigned as a
            // literal.
            if (Ts.transform.position.z == -2)
                T.dragable = true;
        }
    }

    TasYer BosYerBul()
    {
        for (int i = 1; i < 21; i++)
        {
            GameObject obj = GameObject.Find("Yer" + i);
            TasYer Y = obj.GetComponent<TasYer>();

            // Returns the lowest-numbered empty slot, or null when all twenty are filled.
            if (Y.TasObj == null)
                return Y;
        }

        return null;
    }

    TasSp TasBul(string Renk, int Sayi, int Kat)
    {
        // Searches only rack pieces and returns the first match, or null when none matches.
        GameObject[] objArr = GameObject.FindGameObjectsWithTag("Oyuncu");
        for (int i = 0; i < objArr.Length; i++)
        {
            TasSp T = objArr[i].GetComponent<TasSp>();
            if (T.Renk == Renk && T.Sayi == Sayi && T.Kat == Kat)
                return T;
        }

        return null;
    }

    GameObject TumTasBul(string Renk, int Sayi, int Kat)
    {
        // Searches every TasSp in the scene, which also includes BosTas1, pile pieces and the
        // indicator.
        TasSp[] objArr = FindObjectsOfType(typeof(TasSp)) as TasSp[];

        for (int i = 0; i < objArr.Length; i++)
        {
            if (objArr[i].Renk == Renk && objArr[i].Sayi == Sayi && objArr[i].Kat == Kat)
                return objArr[i].gameObject;
        }

        return null;
    }

    // Client

    string ImlecName()
    {
        // The turn seat is shown relative to this seat: the same seat is "Alt", the next "Sag",
        // two on "Ust", three on "Sol". Example: MeMasaNo 3 with OyuncuSira 1 gives "Ust". A turn
        // value such as 10 gives an empty name.
        if (this.MeMasaNo == 1)
        {
            if (this.OyuncuSira == 1)
                return "Alt";
            else if (this.OyuncuSira == 2)
                return "Sag";
            else if (this.OyuncuSira == 3)
                return "Ust";
            else if (this.OyuncuSira == 4)
                return "Sol";
        }
        else if (this.MeMasaNo == 2)
        {
            if (this.OyuncuSira == 1)
                return "Sol";
            else if (this.OyuncuSira == 2)
                return "Alt";
            else if (this.OyuncuSira == 3)
                return "Sag";
            else if (this.OyuncuSira == 4)
                return "Ust";
        }
        else if (this.MeMasaNo == 3)
        {
            if (this.OyuncuSira == 1)
                return "Ust";
            else if (this.OyuncuSira == 2)
                return "Sol";
            else if (this.OyuncuSira == 3)
                return "Alt";
            else if (this.OyuncuSira == 4)
                return "Sag";
        }
        else if (this.MeMasaNo == 4)
        {
            if (this.OyuncuSira == 1)
                return "Sag";
            else if (this.OyuncuSira == 2)
                return "Ust";
            else if (this.OyuncuSira == 3)
                return "Sol";
            else if (this.OyuncuSira == 4)
                return "Alt";
        }

        return string.Empty;
    }

    void ImlecRun()
    {
        // All four cursors are hidden first so exactly one shows after this call.
        GameObject Alt = (GameObject.Find("Imlecler").transform.FindChild("Alt")).gameObject;
        Alt.renderer.enabled = false;

        GameObject Sag = (GameObject.Find("Imlecler").transform.FindChild("Sag")).gameObject;
        Sag.renderer.enabled = false;

        GameObject Ust = (GameObject.Find("Imlecler").transform.FindChild("Ust")).gameObject;
        Ust.renderer.enabled = false;

        GameObject Sol = (GameObject.Find("Imlecler").transform.FindChild("Sol")).gameObject;
        Sol.renderer.enabled = false;


        GameObject Her = (GameObject.Find("Imlecler").transform.FindChild(this.ImlecName())).gameObject;
        Her.renderer.enabled = true;

        // Alt and Ust cursors animate at 0.36 and the side cursors at 0.26.
        if (this.ImlecName() == "Alt" || this.ImlecName() == "Ust")
            Her.GetComponent<ImlecAnim>().Play(0.36f);
        else
            Her.GetComponent<ImlecAnim>().Play(0.26f);
    }

    void Close()
    {
        // LoadLevel is called first, but the rest of this method still runs: the leave message is
        // sent, the listener removed and the plugin's ReklamAc called.
        Application.LoadLevel(1);

        SFSObject objOut = new SFSObject();
        objOut.PutUtfString("Cmd", "CikanOyuncu");
        objOut.PutUtfString("Email", SharedCls.Email);
        objOut.PutUtfString("MasaName", SharedCls.MasaName);
        SharedCls.SmFox.Send(new ExtensionRequest("UserHand", objOut));

        UnInitSmart();

        AndroidJavaClass jc = new AndroidJavaClass("torvivan.okeyon.main.PluginAndroid");
        andPlugin = jc.CallStatic<AndroidJavaObject>("instance");
        andPlugin.Call("ReklamAc");
    }

    // ****************** Msg Box **************************
    void MsgBoxShow()
    {
        GameObject Msg = GameObject.Find("MsgBox");
        // MsgBoxShow and MsgBoxHide only move the box between x 0 (visible) and x -4.
        Msg.transform.position = new Vector3(0f, 1f, -5f);
    }

    void MsgBoxHide()
    {
        GameObject Msg = GameObject.Find("MsgBox");
        Msg.transform.position = new Vector3(-4f, 1f, -5f);
    }

    void MsgPost()
    {
        GameObject Msg = (GameObject.Find("MsgBox").transform.FindChild("TxtBox")).gameObject;
        TextBox T = Msg.GetComponent<TextBox>();

        // An empty text sends nothing, but the box is hidden in both cases.
        if (T.Text != string.Empty)
        {
            // The own message is written straight to TxtChat1, the label MsgYerName assigns to
            // this seat, so it shows without waiting for the server.
            GameObject Txt = (GameObject.Find("TxtChatYer").transform.FindChild("TxtChat1")).gameObject;
            tk2dTextMesh Mesaj = Txt.GetComponent<tk2dTextMesh>();
            Mesaj.text = T.Text;
            Mesaj.Commit();

            SFSObject objOut = new SFSObject();
            objOut.PutUtfString("Cmd", "UserMesaj");
            objOut.PutUtfString("Email", SharedCls.Email);
            objOut.PutUtfString("MasaName", SharedCls.MasaName);
            objOut.PutInt("UserSira", MeMasaNo);
            objOut.PutUtfString("Mesaj", T.Text);
            SharedCls.SmFox.Send(new ExtensionRequest("UserHand", objOut));

            T.Text = string.Empty;
        }

        this.MsgBoxHide();
    }

    void OpenBoard()
    {
        keyboard.active = false;
        // Opening the system keyboard replaces the placeholder from Start; Update then copies its
        // text into TxtBox while it stays active.
        keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, true, true, false, false, string.Empty);

        TextBox B = (GameObject.Find("MsgBox").transform.FindChild("TxtBox")).GetComponent<TextBox>();
        B.Text = keyboard.text;
    }

    // *************** Loading ******************
    void HideLoading()
    {
        GameObject Bekle = GameObject.Find("Loading");
        // Loading is hidden at x -12 and shown at x 0; RspOyuncuTas hides it once a rack has been
        // built.
        Bekle.transform.position = new Vector3(-12f, 0f, -5f);
    }

    void ShowLoading()
    {
        GameObject Bekle = GameObject.Find("Loading");
        Bekle.transform.position = new Vector3(0f, 0f, -5f);
    }

    // Taş Sayısını Göster
    void TasSayi()
    {
        // Called every frame from Update, so the label always reflects the latest MasaTasSayisi.
        GameObject Txt = GameObject.Find("TxtTasSayi");
        tk2dTextMesh Sayi = Txt.GetComponent<tk2dTextMesh>();
        Sayi.text = this.MasaTasSayisi.ToString();
        Sayi.Commit();
    }

    void DevamEt()
    {
        // Stops the countdown before the next round's state arrives.
        this.EkranGecBol = false;

        AndroidJavaClass jc = new AndroidJavaClass("torvivan.okeyon.main.PluginAndroid");
        andPlugin = jc.CallStatic<AndroidJavaObject>("instance");
        andPlugin.Call("ReklamKapat");

        TasSp[] objArr = FindObjectsOfType(typeof(TasSp)) as TasSp[];

        // Every TasSp object except BosTas1 is destroyed: rack, piles, indicator and the result
        // panel's pieces.
        for (int i = 0; i < objArr.Length; i++)
        {
            if (objArr[i].name != "BosTas1")
                Destroy(objArr[i].gameObject);
        }

        GameObject BitisTxt = GameObject.Find("OyunBitis");
        BitisTxt.transform.position = new Vector3(-8f, 1f, -100f);

        // The loading screen stays up until the new rack arrives in RspOyuncuTas.
        this.ShowLoading();

        /* Kendi Puan Dusmesini Sagla */
        SFSObject objOut = new SFSObject();
        objOut.PutUtfString("Cmd", "PuanUpdate");
        objOut.PutUtfString("Email", SharedCls.Email);
        objOut.PutUtfString("MasaName", SharedCls.MasaName);
        objOut.PutBool("Dus", true);
        objOut.PutInt("Puan", 0);
        SharedCls.SmFox.Send(new ExtensionRequest("UserHand", objOut));

        objOut = new SFSObject();
        objOut.PutUtfString("Cmd", "MasaSonDurum");
        objOut.PutUtfString("MasaName", SharedCls.MasaName);
        SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", objOut));

        /* Masadaki Gerekli Kullanıcı Bilgilerini Getir */
        objOut = new SFSObject();
        objOut.PutUtfString("Cmd", "MasaUserInfo");
        objOut.PutUtfString("Email", SharedCls.Email);
        SharedCls.SmFox.Send(new ExtensionRequest("UserHand", objOut));

        objOut = new SFSObject();
        objOut.PutUtfString("Cmd", "GirenMasaUserInfo");
        objOut.PutUtfString("Email", SharedCls.Email);
        objOut.PutUtfString("MasaName", SharedCls.MasaName);
        SharedCls.SmFox.Send(new ExtensionRequest("UserHand", objOut));

        /* Taş Dağıt */
        objOut = new SFSObject();
        // TimerStart is sent after the state and info requests.
        objOut.PutUtfString("Cmd", "TimerStart");
        objOut.PutUtfString("MasaName", SharedCls.MasaName);
        SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", objOut));
    }

    void OyunCik()
    {
        // Same leave path as an application pause.
        this.Close();
    }

    void ClearTasSpTag(string Tag)
    {
        // Unity defers Destroy to the end of the frame, so objects cleared here can still be found
        // by tag searches made later in the same frame.
        GameObject[] objArr = GameObject.FindGameObjectsWithTag(Tag);
        for (int i = 0; i < objArr.Length; i++)
            Destroy(objArr[i]);
    }

    void EkranGec()
    {
        // Elapsed seconds since RspOyunBitis; the label shows 20 minus the whole seconds, so 7.6
        // seconds elapsed shows 13.
        this.MsgRoundTimeLeft = Time.time - this.MsgStartTime;

        GameObject msgSure = GameObject.Find("TxtSure");
        tk2dTextMesh txtSure = msgSure.GetComponent<tk2dTextMesh>();
        txtSure.text = (20 - (int)this.MsgRoundTimeLeft).ToString();
        txtSure.Commit();

        // At 20 seconds the listener is removed and level 1 is loaded; the timer is reset, but
        // EkranGecBol stays set.
        if (this.MsgRoundTimeLeft >= 20.0f)
        {
            UnInitSmart();
            Application.LoadLevel(1);

            this.MsgStartTime = Time.time;
            this.MsgRoundTimeLeft = 0f;
        }
    }

    // Client
    void GostergeTas()
    {
        // Builds the indicator from the local engine instead of a server reply, at the same spot
        // OnGostergeTas uses, without a tag.
        TasHash gs = GameEng.getTasEng().getGosterge();
        GameObject obj = Instantiate(this.PrTas, new Vector3(-0.158f, 1.29f, -2f), Quaternion.identity) as GameObject;
        obj.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
        obj.name = gs.Renk + gs.Sayi + "-" + gs.Kat;

        TasSp Ts = obj.GetComponent<TasSp>();
        Ts.Renk = gs.Renk;
        Ts.Sayi = gs.Sayi;
        Ts.Kat = gs.Kat;
        Ts.Durum = gs.Durum;
        Ts.Gosterge = gs.Gosterge;
        Ts.dragable = false;
    }

    void YanTas(int Durum)
    {
        // Draws the engine's two pieces for pile Durum: the one from getYanTas(Durum, 2) at z -3,
        // then the one from getYanTas(Durum, 1) at z -4. Each is skipped when its hash code is 0.
        TasHash y = GameEng.getTasEng().getYanTas(Durum, 2);
        GameObject Oyuncu = GameObject.Find("TasAt" + Durum);

        if (y.GetHashCode() != 0)
        {
            GameObject obj = Instantiate(this.PrTas, new Vector3(Oyuncu.transform.position.x, Oyuncu.transform.position.y, -3), Quaternion.identity) as GameObject;
            obj.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
            obj.name = y.Renk + y.Sayi + "-" + y.Kat;
            obj.tag = "TasAt" + Durum;

            TasSp Ts = obj.GetComponent<TasSp>();
            Ts.Renk = y.Renk;
            Ts.Sayi = y.Sayi;
            Ts.Kat = y.Kat;
            Ts.Durum = y.Durum;
            Ts.Gosterge = y.Gosterge;
            Ts.dragable = false;
        }

        y = GameEng.getTasEng().getYanTas(Durum, 1);
        if (y.GetHashCode() != 0)
        {
            GameObject obj = Instantiate(this.PrTas, new Vector3(Oyuncu.transform.position.x, Oyuncu.transform.position.y, -4), Quaternion.identity) as GameObject;
            obj.transform.localScale = new Vector3(1.02f, 1.02f, 1f);
            obj.name = y.Renk + y.Sayi + "-" + y.Kat;
            obj.tag = "TasAt" + Durum;

            TasSp Ts = obj.GetComponent<TasSp>();
            Ts.Renk = y.Renk;
            Ts.Sayi = y.Sayi;
            Ts.Kat = y.Kat;
            Ts.Durum = y.Durum;
            Ts.Gosterge = y.Gosterge;
            Ts.dragable = false;
        }
    }

    void OyuncuTas()
    {
        // Deals seat 1's pieces in the local engine, then places entry i into slot Yer(i+1) as
        // RspOyuncuTas does.
        GameEng.OyuncuTasDagit(1);

        Hashtable h = GameEng.getTasEng().getDurum(1);
        for (int i = 0; i < h.Count; i++)
        {
            TasHash od = (TasHash)h[i];

            GameObject objT = GameObject.Find("Yer" + (i + 1));
            TasYer Y = objT.GetComponent<TasYer>();

            GameObject obj = Instantiate(this.PrTas, new Vector3(Y.transform.position.x, Y.transform.position.y, -2), Quaternion.identity) as GameObject;
            obj.name = od.Renk + od.Sayi + "-" + od.Kat;
            obj.tag = "Oyuncu";

            TasSp Ts = obj.GetComponent<TasSp>();
            Ts.Renk = od.Renk;
            Ts.Sayi = od.Sayi;
            Ts.Kat = od.Kat;
            Ts.Durum = od.Durum;
            Ts.Okey = od.Okey;
            Ts.Yer = Y.transform.name;
            Ts.dragable = true;

            Y.TasObj = obj;
            Ts.Events += new TasSp.EventHandler(this.GameEvent);
        }
    }

    void TasCek(GameObject GObj)
    {
        Vector3 v = this.YerBul(GObj.transform.position);
        string YerName = this.YerBulName(GObj.transform.position);

        // Draws from the local engine instead of OTasData, and sends nothing to the server.
        TasHash TH = GameEng.getTasEng().RasgeleTas(0);

        if (YerName != string.Empty)
        {
            GameObject obj = Instantiate(this.PrTas, new Vector3(v.x, v.y, -2f), Quaternion.identity) as GameObject;
            obj.name = TH.Renk + TH.Sayi + "-" + TH.Kat;
            obj.tag = "Oyuncu";

            TasSp Ts = obj.GetComponent<TasSp>();
            Ts.Renk = TH.Renk;
            Ts.Sayi = TH.Sayi;
            Ts.Kat = TH.Kat;
            Ts.Durum = TH.Durum;
            Ts.Okey = TH.Okey;
            Ts.dragable = true;
            Ts.Yer = YerName;
            Ts.Events += new TasSp.EventHandler(this.GameEvent);

            GameObject Y = GameObject.Find(YerName);
            TasYer Ty = Y.GetComponent<TasYer>();
            Ty.TasObj = obj;
        }
    }

    /// <summary>
    /// Same discard steps as GETasAt, but it sends no message and leaves OyuncuSira and the cursors
    /// unchanged.
    /// </summary>
    void TasAt(GameObject GObj)
    {
        if (this.IstakaTasSayisi() > 14)
        {
            GameObject[] objArr = GameObject.FindGameObjectsWithTag(this.TasAtYer);
            int tasat = 0;

            for (int i = 0; i < objArr.Length; i++)
            {
                objArr[i].transform.position = new Vector3(objArr[i].transform.position.x, objArr[i].transform.position.y, ((i + 1) * -1));
                tasat++;
            }

            GameObject Y = GameObject.Find(this.TasAtYer);
            TasYer Ty = Y.GetComponent<TasYer>();

            TasSp Ts = GObj.GetComponent<TasSp>();

            GObj.transform.localScale = new Vector3(1.02f, 1.02f, 0f);
            Ts.transform.position = new Vector3(Ty.transform.position.x, Ty.transform.position.y, ((tasat + 1) * -1));
            Ts.dragable = false;
            GObj.tag = this.TasAtYer;

            GameObject objD = GameObject.Find(Ts.Yer);
            TasYer d = objD.GetComponent<TasYer>();
            d.TasObj = null;
            Ts.Yer = string.Empty;
        }
        else
        {
            TasSp Ts = GObj.GetComponent<TasSp>();
            GameObject objD = GameObject.Find(Ts.Yer);
            TasYer d = objD.GetComponent<TasYer>();
            Ts.transform.position = new Vector3(d.transform.position.x, d.transform.position.y, -2f);
        }
    }
}
