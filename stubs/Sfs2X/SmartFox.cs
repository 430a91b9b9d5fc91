// Stand-in for the SmartFoxServer 2X client (Sfs2X): a TCP connection carrying one SFSObject a line
// (Sfs2X.Util.SFSSatir). A reader thread queues the events; ProcessEvents dispatches them on the
// caller's thread. The setting SFS_HOST ("host" or "host:port") replaces the host the game passes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X.Core
{
    public static class SFSEvent
    {
        public const string CONNECTION = "connection";
        public const string LOGIN = "login";
        public const string EXTENSION_RESPONSE = "extensionResponse";
    }

    public class BaseEvent
    {
        public string Type;
        public Hashtable Params = new Hashtable();
    }

    public delegate void EventListenerDelegate(BaseEvent evt);
}

namespace Sfs2X.Logging
{
    // The debug log that new SmartFox(true) turns on.
    public class Logger
    {
        public bool EnableConsoleTrace;

        public void Info(string mesaj)
        {
            if (EnableConsoleTrace) Console.Error.WriteLine("[SFS] " + mesaj);
        }
    }
}

namespace Sfs2X.Requests
{
    public interface IRequest
    {
        SFSObject Mesaj();
    }

    public class LoginRequest : IRequest
    {
        SFSObject m = new SFSObject();

        /// <summary>
        /// The password argument is ignored in this stub and only user and zone are sent, unlike
        /// the real LoginRequest, which sends the password too.
        /// </summary>
        public LoginRequest(string userName, string password, string zoneName)
        {
            m.PutUtfString("t", "login");
            m.PutUtfString("user", userName);
            m.PutUtfString("zone", zoneName);
        }

        public SFSObject Mesaj() { return m; }
    }

    public class ExtensionRequest : IRequest
    {
        SFSObject m = new SFSObject();

        public ExtensionRequest(string extCmd, ISFSObject parameters)
        {
            m.PutUtfString("t", "ext");
            m.PutUtfString("cmd", extCmd);
            m.PutSFSObject("params", parameters);
        }

        public SFSObject Mesaj() { return m; }
    }
}

namespace Sfs2X
{
    public class SmartFox
    {
        Dictionary<string, EventListenerDelegate> dinleyiciler = new Dictionary<string, EventListenerDelegate>();
        Queue<BaseEvent> olaylar = new Queue<BaseEvent>();
        TcpClient baglanti;
        StreamWriter yazici;
        public Logger Log = new Logger();

        public SmartFox(bool debug) { Log.EnableConsoleTrace = debug; }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            EventListenerDelegate d;
            dinleyiciler.TryGetValue(eventType, out d);
            dinleyiciler[eventType] = d + listener;
        }

        public void RemoveEventListener(string eventType, EventListenerDelegate listener)
        {
            EventListenerDelegate d;
            if (dinleyiciler.TryGetValue(eventType, out d)) dinleyiciler[eventType] = d - listener;
        }

        public void Connect(string host, int port)
        {
            string ayar = Environment.GetEnvironmentVariable("SFS_HOST");
            if (!string.IsNullOrEmpty(ayar))
            {
                string[] p = ayar.Split(':');
                host = p[0];
                if (p.Length > 1) port = int.Parse(p[1]);
            }
            Log.Info("Connect " + host + ":" + port);
            new Thread(() => Oku(host, port)) { IsBackground = true }.Start();
        }

        void Oku(string host, int port)
        {
            try
            {
                baglanti = new TcpClient();
                baglanti.Connect(host, port);
            }
            catch (Exception e)
            {
                Log.Info("Connection failed: " + e.Message);
                Ekle(SFSEvent.CONNECTION, "success", false);
                return;
            }
            NetworkStream akis = baglanti.GetStream();
            yazici = new StreamWriter(akis, new UTF8Encoding(false)) { AutoFlush = true };
            Ekle(SFSEvent.CONNECTION, "success", true);
            StreamReader okuyucu = new StreamReader(akis, Encoding.UTF8);
            try
            {
                string satir;
                while ((satir = okuyucu.ReadLine()) != null)
                {
                    SFSObject m = SFSSatir.Oku(satir);
                    if (m.GetUtfString("t") == "login")
                        Ekle(SFSEvent.LOGIN, "zone", m.GetUtfString("zone"));
                    else
                        Ekle(SFSEvent.EXTENSION_RESPONSE, "cmd", m.GetUtfString("cmd"), "params", m.GetSFSObject("params"));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            Log.Info("Connection closed");
        }

        void Ekle(string tur, params object[] param)
        {
            BaseEvent e = new BaseEvent { Type = tur };
            for (int i = 0; i < param.Length; i += 2) e.Params[param[i]] = param[i + 1];
            lock (olaylar) olaylar.Enqueue(e);
        }

        public void Send(IRequest request)
        {
            if (yazici == null)
            {
                Log.Info("Not connected: request dropped");
                return;
            }
            string satir = SFSSatir.Yaz(request.Mesaj());
            lock (yazici)
            {
                try { yazici.WriteLine(satir); }
                catch (IOException e) { Log.Info("Send failed: " + e.Message); }
            }
        }

        // Dispatches the queued events on the caller's thread, one at a time.
        public void ProcessEvents()
        {
            while (true)
            {
                BaseEvent e;
                lock (olaylar)
                {
                    if (olaylar.Count == 0) return;
                    e = olaylar.Dequeue();
                }
                EventListenerDelegate d;
                if (dinleyiciler.TryGetValue(e.Type, out d) && d != null) d(e);
            }
        }

        /// <summary>
        /// In this stub, closing the connection queues no event, unlike the real client, which
        /// dispatches CONNECTION_LOST after a disconnect.
        /// </summary>
        public void Disconnect()
        {
            Log.Info("Disconnect");
            if (baglanti != null) baglanti.Close();
            yazici = null;
        }
    }
}
