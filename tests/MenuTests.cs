/*
 * Checks the splash, login and menu screens. Tests that need no server point SFS_HOST at port 1 on
 * loopback and drive Host directly; the others use Oyun, whose Gir logs in with a given email and
 * optional nickname. Seviye gives the loaded level: 0 the splash, 1 the menu and 3 the score
 * table.
 */
using System;
using System.Linq;
using Xunit;

public class MenuTests
{
    [Fact]
    public void SplashGoesToTheMenuAfterThreeSeconds()
    {
        Environment.SetEnvironmentVariable("SFS_HOST", "127.0.0.1:1");
        Host host = new Host();
        // At 2.5 seconds the splash is still showing, and after one more second the menu has
        // loaded.
        host.Bekle(2.5);
        Assert.Equal(0, host.Seviye);
        host.Bekle(1);
        Assert.Equal(1, host.Seviye);

        // Loaded again later, the splash still waits its three seconds.
        UnityEngine.Application.LoadLevel(0);
        host.Kare();
        host.Bekle(1);
        Assert.Equal(0, host.Seviye);
        host.Komut("quit");
    }

    [Fact]
    public void AFailedConnectionStaysOnLoading()
    {
        Environment.SetEnvironmentVariable("SFS_HOST", "127.0.0.1:1");
        Host host = new Host(1);
        // With no server on port 1, the screen stays on Loading and the nickname box never
        // appears.
        host.Bekle(1);
        Assert.True(Oyun.Ekranda("Loading"));
        Assert.False(Oyun.Ekranda("NickBox"));
        host.Komut("quit");
    }

    [Fact]
    public void ANewUserLogsInAndChoosesAFreeNickname()
    {
        using (Oyun o = new Oyun())
        {
            // An email with no nickname yet stops at the nickname box.
            o.Gir("ali@example.com");
            Assert.True(Oyun.Ekranda("NickBox"));
            Assert.False(Oyun.Ekranda("Loading"));
            o.Host.Komut("type NickBox/TxtBox Ali");
            o.Host.Komut("press NickPost");
            o.Bekle(() => SharedCls.NickName == "Ali");
            Assert.False(Oyun.Ekranda("NickBox"));
        }
    }

    [Fact]
    public void ATakenOrEmptyNicknameIsRefused()
    {
        using (Oyun o = new Oyun())
        {
            o.Gir("ali@example.com", "Ali");
            o.Gir("veli@example.com");
            // An empty nickname is refused at once without a server reply, so no wait is needed.
            o.Host.Komut("press NickPost");
            Assert.Equal("Nick Name Bos", Oyun.Yazi("NickBox/TxtStatus"));
            o.Host.Komut("type NickBox/TxtBox Ali");
            o.Host.Komut("press NickPost");
            // A nickname already in use is refused only once the server answers, hence the wait;
            // the stored nickname stays empty.
            o.Bekle(() => Oyun.Yazi("NickBox/TxtStatus") == "Isim Kullaniliyor.");
            Assert.True(Oyun.Ekranda("NickBox"));
            Assert.Equal(string.Empty, SharedCls.NickName);
        }
    }

    [Fact]
    public void AUserWithANicknameSeesTheAdminMessage()
    {
        // Set before Oyun is created, so the admin message is in place when its server starts.
        Environment.SetEnvironmentVariable("OKEY_ADMIN_MESAJ", "Turnuva cumartesi.");
        using (Oyun o = new Oyun())
        {
            o.Gir("ali@example.com", "Ali");
            // Logging in again with an email that already has a nickname shows the admin message
            // box instead of the nickname box.
            o.Gir("ali@example.com");
            o.Bekle(() => Oyun.Yazi("MsgBox/TxtBaslik") == "Turnuva cumartesi.");
            Assert.True(Oyun.Ekranda("MsgBox"));
            Assert.Equal("Ali", SharedCls.NickName);
            o.Host.Komut("press MsgHide");
            Assert.False(Oyun.Ekranda("MsgBox"));
        }
    }

    [Fact]
    public void AnEmailTypedByHandLogsInAgain()
    {
        using (Oyun o = new Oyun())
        {
            o.Gir("ali@example.com", "Ali");
            o.Host.Komut("press MailShow");
            // Posting with an empty mail box leaves the box open.
            o.Host.Komut("press MailPost");
            Assert.True(Oyun.Ekranda("MailBox"));
            o.Host.Komut("type MailBox/TxtBox veli@example.com");
            o.Host.Komut("press MailPost");
            Assert.False(Oyun.Ekranda("MailBox"));
            // The typed email is saved in PlayerPrefs and used for a fresh login, which reaches
            // the nickname box because that email has no nickname yet.
            Assert.Equal("veli@example.com", UnityEngine.PlayerPrefs.GetString("Email"));
            o.Bekle(() => Oyun.Ekranda("NickBox"));
            Assert.Equal("veli@example.com", SharedCls.Email);
            // The first connection is closed, not left open beside the new one.
            o.Bekle(() => System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                .Count(c => c.RemoteEndPoint.Port == o.Sunucu.Port && c.State == System.Net.NetworkInformation.TcpState.Established) == 1);
        }
    }

    [Fact]
    public void TheScoreTableShowsTheBestAndOwnRank()
    {
        using (Oyun o = new Oyun())
        {
            o.Masa("ali@example.com", "Ali");
            // Ali is left on 900 after taking a seat, while Veli is logged in with 1000, so Veli
            // ranks above Ali.
            o.Gir("veli@example.com", "Veli");
            o.Host.Komut("press SkorTablo");
            Assert.Equal(3, o.Host.Seviye);
            o.Bekle(() => Oyun.Yazi("SiraBen/TxtNick") != null && Oyun.Yazi("Sira2/TxtNick") != null);
            Assert.Equal("Veli", Oyun.Yazi("Sira1/TxtNick"));
            Assert.Equal("1000", Oyun.Yazi("Sira1/TxtSayi"));
            Assert.Equal("Ali", Oyun.Yazi("Sira2/TxtNick"));
            Assert.Equal("900", Oyun.Yazi("Sira2/TxtSayi"));
            // Only two users exist, so the third row stays empty.
            Assert.Null(Oyun.Yazi("Sira3/TxtNick"));
            // SiraBen shows the rank of the user logged in last, Veli, who is first.
            Assert.Equal("1", Oyun.Yazi("SiraBen/TxtSira"));
            o.Host.Komut("press Close");
            Assert.Equal(1, o.Host.Seviye);
        }
    }
}
