/*
 * Shows the score table. On Start it adds an extension listener to the client created in the main
 * scene and sends a "SkorGetir" request with the player's email. The "RspSkorGenel" reply carries
 * a "Top" array that fills the rows named "Sira" plus rank. "RspSkorUser" fills the "SiraBen" row
 * for the current player. FixedUpdate keeps pumping the shared client so these replies are
 * dispatched.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;

public class SkorScene : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        camera.aspect = 1.67F;
        // Relies on SharedCls.SmFox being already connected and logged in from the main scene.
        InitSmart();

        Sfs2X.Entities.Data.SFSObject objParam = new Sfs2X.Entities.Data.SFSObject();
        objParam.PutUtfString("Cmd", "SkorGetir");
        objParam.PutUtfString("Email", SharedCls.Email);
        SharedCls.SmFox.Send(new Sfs2X.Requests.ExtensionRequest("UserHand", objParam));
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        SharedCls.SmFox.ProcessEvents();
    }

    public void OnApplicationQuit()
    {
        SharedCls.SmFox.Disconnect();
    }

    #region SmartFox_Fonksiyonlar
    /// <summary>
    /// SFx teki metodları ekler
    /// </summary>
    void InitSmart()
    {
        SharedCls.SmFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtension);
    }

    /// <summary>
    /// SFx teki metodları temizler
    /// </summary>
    void UnInitSmart()
    {
        SharedCls.SmFox.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtension);
    }

    void OnExtension(BaseEvent evt)
    {
        string CMD = (string)evt.Params["cmd"];
        Sfs2X.Entities.Data.SFSObject data = (Sfs2X.Entities.Data.SFSObject)evt.Params["params"];

        if (CMD == "RspSkorGenel")
        {
            SkorGenel(data);
        }
        else if (CMD == "RspSkorUser")
        {
            TxtYaz(data.GetInt("SIRA"), data.GetUtfString("NICK"), data.GetInt("PUAN"), false);
        }
    }
    #endregion

    void Close()
    {
        // The listener is removed as well, so replies arriving after the return to scene 1 are not
        // handled by this object.
        Application.LoadLevel(1);
        UnInitSmart();
    }

    #region Skor Tablo Metodları

    void SkorGenel(Sfs2X.Entities.Data.ISFSObject data)
    {
        // Each entry's SIRA picks the row object: rank 3 writes into "Sira3", so every rank sent
        // must have a matching object in the scene.
        for (int i = 0; i < data.GetSFSArray("Top").Count; i++)
        {
            Sfs2X.Entities.Data.ISFSObject obj = data.GetSFSArray("Top").GetSFSObject(i);
            TxtYaz(obj.GetInt("SIRA"), obj.GetUtfString("NICK"), obj.GetInt("PUAN"), true);
        }
    }

    void TxtYaz(int Sira, string Nick, int Puan, bool Genel)
    {
        // Genel selects the top-list row by rank; otherwise the fixed "SiraBen" row is used. Both
        // branches write the same three child texts.
        if (Genel)
        {
            tk2dTextMesh txtSira = GameObject.Find("Sira" + Sira).transform.FindChild("TxtSira").GetComponent<tk2dTextMesh>();
            txtSira.text = Sira.ToString();
            txtSira.Commit();

            tk2dTextMesh txtNick = GameObject.Find("Sira" + Sira).transform.FindChild("TxtNick").GetComponent<tk2dTextMesh>();
            txtNick.text = Nick;
            txtNick.Commit();

            tk2dTextMesh txtPuan = GameObject.Find("Sira" + Sira).transform.FindChild("TxtSayi").GetComponent<tk2dTextMesh>();
            txtPuan.text = Puan.ToString();
            txtPuan.Commit();
        }
        else
        {
            tk2dTextMesh txtSira = GameObject.Find("SiraBen").transform.FindChild("TxtSira").GetComponent<tk2dTextMesh>();
            txtSira.text = Sira.ToString();
            txtSira.Commit();

            tk2dTextMesh txtNick = GameObject.Find("SiraBen").transform.FindChild("TxtNick").GetComponent<tk2dTextMesh>();
            txtNick.text = Nick;
            txtNick.Commit();

            tk2dTextMesh txtPuan = GameObject.Find("SiraBen").transform.FindChild("TxtSayi").GetComponent<tk2dTextMesh>();
            txtPuan.text = Puan.ToString();
            txtPuan.Commit();
        }
    }

    #endregion
}
