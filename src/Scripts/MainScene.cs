/*
 * Drives the entry scene. On Start it reads an email and a connectivity flag from an Android
 * plugin, builds the shared SmartFox client and connects. A successful connection sends a zone
 * login with the email. The LOGIN event then sends a "Login" extension request, and the server's
 * "Logined" reply either opens the nickname box or asks for the admin message. Nickname posts go
 * out as "NickName" requests and come back as "NickSonuc"; "RspAdminMesaj" fills the message box.
 * FixedUpdate pumps the client's queued events, and panels are shown or hidden by moving named
 * scene objects on or off screen.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;

public class MainScene : MonoBehaviour
{
    /// <summary>
    /// Java-side plugin object, fetched in Start through the plugin class's static instance method.
    /// </summary>
    static AndroidJavaObject andPlugin;
    /// <summary>
    /// Used for device builds; InitSmart replaces both values in the editor or web player before
    /// connecting.
    /// </summary>
    string serverName = "game-server.example";
    int serverPort = 1454;

    /// <summary>
    /// Status line that NickShow writes into the nickname box; it is set before NickShow so the
    /// reopened box shows why.
    /// </summary>
    string TxtStatus = string.Empty;
    string TxtAdmin = string.Empty;

    void Start()
    {
        // Forces a fixed 1.67 width-to-height ratio whatever the screen.
        camera.aspect = 1.67F;

        AndroidJavaClass aJC = new AndroidJavaClass("torvivan.okeyon.main.PluginAndroid");
        andPlugin = aJC.CallStatic<AndroidJavaObject>("instance");

        // Both values come from the Android plugin and are kept in SharedCls for other scenes; the
        // email later serves as the login name.
        SharedCls.Email = andPlugin.Call<string>("getEmail");
        SharedCls.Internet = andPlugin.Call<bool>("InternetKontrol");

        // StartFox registers the handlers before it calls Connect.
        StartFox();

        // Cleared after the connect call; these are filled only later from server replies.
        SharedCls.MasaName = string.Empty;
        SharedCls.NickName = string.Empty;
    }

    void StartFox()
    {
        InitSmart();
        // The connection result arrives later as a CONNECTION event, handled in OnConnection once
        // ProcessEvents runs.
        SharedCls.SmFox.Connect(serverName, serverPort);
    }

    void FixedUpdate()
    {
        // The client is built in thread-safe mode, so events queue up and are dispatched only
        // here; every handler in this class therefore runs inside FixedUpdate.
        SharedCls.SmFox.ProcessEvents();
    }

    void OnApplicationQuit()
    {
        SharedCls.SmFox.Disconnect();
    }


    void Update()
    {
    }


    #region SmartFox_Fonksiyonlar
    /// <summary>
    /// SFx teki metodları ekler
    /// </summary>
    void InitSmart()
    {
        // Editor and web player builds use another host and port and must prefetch the socket
        // policy file, with a 500 ms timeout, before a socket can open.
        if (Application.isWebPlayer || Application.isEditor)
        {
            serverName = "203.0.113.10";
            serverPort = 9933;
            bool check = Security.PrefetchSocketPolicy(serverName, serverPort, 500);
            if (!check)
            {
                Debug.LogError("Security Exception. Policy file load failed!");
            }
        }
        // Each call creates a new client, so the reconnect in MailPost replaces the shared
        // instance and adds the three listeners to the new one.
        SharedCls.SmFox = new SmartFox(true);
        SharedCls.SmFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        SharedCls.SmFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
        SharedCls.SmFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtension);
    }

    /// <summary>
    /// SFx teki metodları temizler
    /// </summary>
    void UnInitSmart()
    {
        // Only the extension listener is removed; the connection and login listeners stay on the
        // shared client.
        SharedCls.SmFox.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtension);
    }

    void OnConnection(BaseEvent evt)
    {
        // On a failed connection no login is sent and nothing else reacts.
        bool success = (bool)evt.Params["success"];
        if (success)
        {
            // Logs into the zone with the email as user name and an empty password; the server's
            // LOGIN event then triggers OnLogin.
            SharedCls.SmFox.Send(new Sfs2X.Requests.LoginRequest(SharedCls.Email, string.Empty, "OkeyV2"));
        }
    }

    void OnExtension(BaseEvent evt)
    {
        string CMD = (string)evt.Params["cmd"];
        Sfs2X.Entities.Data.SFSObject data = (Sfs2X.Entities.Data.SFSObject)evt.Params["params"];

        // Reply to the "Login" extension request; an empty nickname means the account has none
        // yet.
        if (CMD == "Logined")
        {
            if (data.GetUtfString("NickName") == string.Empty)
            {
                NickShow();
            }
            else
            {
                // For a known user, asks the "UserHand" extension for the admin message, which
                // comes back as "RspAdminMesaj".
                Sfs2X.Entities.Data.SFSObject objParam = new Sfs2X.Entities.Data.SFSObject();
                objParam.PutUtfString("Cmd", "AdminMesaj");
                objParam.PutUtfString("Email", SharedCls.Email);
                SharedCls.SmFox.Send(new Sfs2X.Requests.ExtensionRequest("UserHand", objParam));

                SharedCls.NickName = data.GetUtfString("NickName");
            }

            HideLoading();
        }
        else if (CMD == "NickSonuc")
        {
            // An empty nickname in the reply means the requested name was refused, so the box
            // reopens with a status line.
            if (data.GetUtfString("NickName") == string.Empty)
            {
                TxtStatus = "Isim Kullaniliyor.";
                NickShow();
            }
            else
            {
                SharedCls.NickName = data.GetUtfString("NickName");
                // Once a nickname is accepted, this scene stops handling extension replies, so a
                // later "RspAdminMesaj" no longer reaches it.
                UnInitSmart();
            }
        }
        else if (CMD == "RspAdminMesaj")
        {
            TxtAdmin = data.GetUtfString("Mesaj");
            MsgShow();
        }
    }
    #endregion

    #region Sfs_Metodlar

    void HideLoading()
    {
        GameObject objLoading = GameObject.Find("Loading");
        // The loading panel is moved off screen rather than disabled; the other panels are hidden
        // the same way.
        objLoading.transform.position = new Vector3(-12, 0, -5);
    }

    void OnLogin(BaseEvent evt)
    {
        Sfs2X.Entities.Data.SFSObject param = new Sfs2X.Entities.Data.SFSObject();
        // The key here is "EMail", while the UserHand requests use "Email".
        param.PutUtfString("EMail", SharedCls.Email);

        SharedCls.SmFox.Send(new Sfs2X.Requests.ExtensionRequest("Login", param));
    }

    #endregion

    void Close()
    {
        Application.Quit();
    }

    void Oyna()
    {
        UnInitSmart();
        // The extension listener is removed before scene 2 loads, so replies that arrive there no
        // longer reach this object.
        Application.LoadLevel(2);
    }

    void SkorTablo()
    {
        UnInitSmart();
        Application.LoadLevel(3);
    }

    #region Mail Settings

    void MailShow()
    {
        HideLoading();
        GameObject objMail = GameObject.Find("MailBox");
        objMail.transform.position = new Vector3(0, 0, -2);
    }

    void MailHide()
    {
        GameObject objMail = GameObject.Find("MailBox");
        objMail.transform.position = new Vector3(-8, 0, -2);
    }

    void MailPost()
    {
        MailHide();
        // The text is read after MailHide has moved the box away; an empty entry reopens it.
        TextBox txt = GameObject.Find("MailBox").transform.FindChild("TxtBox").GetComponent<TextBox>();
        if (txt.Text != string.Empty)
        {
            SharedCls.Email = txt.Text;
            // The email is also saved in PlayerPrefs, besides SharedCls.
            PlayerPrefs.SetString("Email", txt.Text);

            // Reconnects under the new email: StartFox builds a fresh client, and OnConnection
            // logs in again.
            SharedCls.SmFox.Disconnect();
            StartFox();
        }
        else
            MailShow();
    }

    #endregion

    #region Nick Settings

    void NickShow()
    {
        GameObject objNick = GameObject.Find("NickBox");
        objNick.transform.position = new Vector3(0, 0, -2);

        // Commit makes the tk2d mesh rebuild with the new string.
        tk2dTextMesh txtNick = objNick.transform.FindChild("TxtStatus").GetComponent<tk2dTextMesh>();
        txtNick.text = TxtStatus;
        txtNick.Commit();
    }

    void NickHide()
    {
        GameObject objNick = GameObject.Find("NickBox");
        objNick.transform.position = new Vector3(-6, 0, -2);
    }

    void NickPost()
    {
        TextBox txt = GameObject.Find("NickBox").transform.FindChild("TxtBox").GetComponent<TextBox>();

        if (txt.Text != string.Empty)
        {
            // The box is hidden at once; the NickSonuc reply then either reopens it or stores the
            // name.
            NickHide();

            Sfs2X.Entities.Data.SFSObject param = new Sfs2X.Entities.Data.SFSObject();
            param.PutUtfString("NickName", txt.Text);
            param.PutUtfString("Email", SharedCls.Email);
            SharedCls.SmFox.Send(new Sfs2X.Requests.ExtensionRequest("NickName", param));
        }
        else
        {
            NickHide();
            // Empty input never reaches the server; the box is redrawn with a status line instead.
            TxtStatus = "Nick Name Bos";
            NickShow();
        }
    }

    #endregion

    #region MsgBox Settings

    void MsgShow()
    {
        GameObject objMsg = GameObject.Find("MsgBox");
        objMsg.transform.position = new Vector3(0, 0, -2);

        tk2dTextMesh txtBaslik = objMsg.transform.FindChild("TxtBaslik").GetComponent<tk2dTextMesh>();
        txtBaslik.text = TxtAdmin;
        txtBaslik.Commit();
    }

    void MsgHide()
    {
        GameObject objMsg = GameObject.Find("MsgBox");
        objMsg.transform.position = new Vector3(-12, 0, -2);
    }

    #endregion
}
