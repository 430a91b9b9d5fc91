/*
 * Plays a table end to end through the Oyun harness: Masa logs in and seats the player, Host.Komut
 * sends drag, press and type commands, and Bekle polls until a condition holds or times out.
 * YerdekiTas reads the tile in a rack slot and Imlec reads whether a pointer is lit; the tests use
 * these to follow tiles and the turn. They cover the seated view, discards and robot turns, taking
 * a neighbour's discard, turn timeouts, new rounds, slot snapping, finishing, chat and a player
 * leaving.
 */
using System.Linq;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using Xunit;

public class MasaTests
{
    /// <summary>
    /// Returns null when the slot holds no tile.
    /// </summary>
    static TasSp YerdekiTas(int yer)
    {
        GameObject g = GameObject.Find("Yer" + yer).GetComponent<TasYer>().TasObj;
        return g == null ? null : g.GetComponent<TasSp>();
    }

    static bool Imlec(string yon)
    {
        // The lit pointer shows whose turn it is: Alt when it is the player's turn, Sag once the
        // player has discarded.
        return GameObject.Find("Imlecler/" + yon).renderer.enabled;
    }

    [Fact]
    public void EnteringATableShowsSeatsStakeIndicatorAndRack()
    {
        using (Oyun o = new Oyun())
        {
            o.Masa("ali@example.com", "Ali");
            Assert.Equal("Ali", Oyun.Yazi("TxtNick1"));
            Assert.Equal("900", Oyun.Yazi("TxtPuan1"));
            Assert.Equal("Robot", Oyun.Yazi("TxtNick3"));
            Assert.Equal("0", Oyun.Yazi("TxtPuan3"));
            Assert.Equal("100", Oyun.Yazi("TxtMasaPuan"));
            // The deal arrives after seating, so the test waits briefly before counting tiles.
            o.Host.Bekle(0.1);
            Assert.Equal("48", Oyun.Yazi("TxtTasSayi"));
            Assert.Single(Oyun.Taslar("Gosterge"));
            // With 15 tiles the player opens, which is why the Alt pointer is lit.
            Assert.Equal(15, Oyun.Taslar("Oyuncu").Length);
            Assert.True(Imlec("Alt"));
            Assert.StartsWith("taslar_", YerdekiTas(15).GetComponent<tk2dSprite>().SpriteName);
            // The dealt tiles fill Yer1 to Yer15, so Yer16 is empty.
            Assert.Null(YerdekiTas(16));
        }
    }

    [Fact]
    public void ADiscardPassesTheTurnToTheRobotsAndADrawFollows()
    {
        using (Oyun o = new Oyun())
        {
            o.Masa("ali@example.com", "Ali");
            TasSp atilan = YerdekiTas(1);
            // A discard is a drag onto TasAt5, which retags the tile and empties its slot.
            o.Host.Komut("drag Yer1 TasAt5");
            Assert.Equal("TasAt5", atilan.tag);
            Assert.Null(YerdekiTas(1));
            Assert.True(Imlec("Sag"));
            // Waits through the three robot turns, each of which leaves one tile on TasAt6, TasAt7
            // and TasAt8.
            o.Bekle(() => Imlec("Alt"));
            Assert.Single(Oyun.Taslar("TasAt6"));
            Assert.Single(Oyun.Taslar("TasAt7"));
            Assert.Single(Oyun.Taslar("TasAt8"));
            // Each robot drew once, so the middle falls from 48 to 45.
            Assert.Equal("45", Oyun.Yazi("TxtTasSayi"));
            o.Host.Bekle(0.3);
            // Dragging from BosTas1 draws from the middle into Yer1, bringing the rack back to 15.
            o.Host.Komut("drag BosTas1 Yer1");
            Assert.Equal(15, Oyun.Taslar("Oyuncu").Length);
            Assert.NotNull(YerdekiTas(1));
        }
    }

    [Fact]
    public void TheLeftNeighboursDiscardCanBeTaken()
    {
        using (Oyun o = new Oyun())
        {
            o.Masa("ali@example.com", "Ali");
            o.Host.Komut("drag Yer1 TasAt5");
            o.Bekle(() => Imlec("Alt"));
            // TasAt8 holds the discard of the last robot before the player's turn, the left
            // neighbour.
            TasSp yan = Oyun.Taslar("TasAt8")[0];
            o.Host.Komut("drag TasAt8 Yer1");
            Assert.Equal("Oyuncu", yan.tag);
            Assert.Same(yan, YerdekiTas(1));

            // The rack as the server keeps it holds the taken tile.
            SFSObject p = new SFSObject();
            p.PutUtfString("Cmd", "OyuncuTas");
            p.PutInt("OyuncuNo", 1);
            // Asks the server for player 1's rack, so the client rebuilds it from the server's
            // copy.
            SharedCls.SmFox.Send(new ExtensionRequest("OyunHand", p));
            // Unity's == reports a destroyed object as null, so this waits until the old tile is
            // gone and the rack has been rebuilt.
            o.Bekle(() => yan == null);
            o.Host.Bekle(0.1);
            Assert.Equal(15, Oyun.Taslar("Oyuncu").Length);
            Assert.Contains(Oyun.Taslar("Oyuncu"), t => t.Renk == yan.Renk && t.Sayi == yan.Sayi && t.Kat == yan.Kat);
        }
    }

    [Fact]
    public void ATurnPastItsTimeIsPlayedForThePlayer()
    {
        // A 1.5 second turn with 0.1 second robots lets the player's turn run out quickly.
        using (Oyun o = new Oyun(turSure: 1.5, robotSure: 0.1))
        {
            o.Masa("ali@example.com", "Ali");
            // On the first timeout a tile is discarded for the player to TasAt5: 15 tiles become
            // 14.
            o.Bekle(() => Oyun.Taslar("TasAt5").Length == 1);
            Assert.Equal(14, Oyun.Taslar("Oyuncu").Length);
            // On the second timeout the rack stays at 14, so a tile was drawn for the player as
            // well as one discarded.
            o.Bekle(() => Oyun.Taslar("TasAt5").Length == 2);
            Assert.Equal(14, Oyun.Taslar("Oyuncu").Length);
        }
    }

    [Fact]
    public void AnEmptyMiddleDealsANewRound()
    {
        using (Oyun o = new Oyun(turSure: 0.2, robotSure: 0.02))
        {
            o.Masa("ali@example.com", "Ali");
            // The stake starts at 100 and is expected to read 200 once the middle runs out and the
            // game is dealt again; the short times let this happen within the 30 second wait.
            Assert.Equal("100", Oyun.Yazi("TxtMasaPuan"));
            // The new round's stake is taken when the game is dealt again.
            o.Bekle(() => Oyun.Yazi("TxtMasaPuan") == "200", 30);
        }
    }

    [Fact]
    public void TilesSnapToAFreeSlotAndGoBackFromATakenOneOrNowhere()
    {
        using (Oyun o = new Oyun())
        {
            o.Masa("ali@example.com", "Ali");
            TasSp tas = YerdekiTas(3);
            // Yer18 is free, so the tile moves there and snaps to its x position.
            o.Host.Komut("drag Yer3 Yer18");
            Assert.Same(tas, YerdekiTas(18));
            Assert.Null(YerdekiTas(3));
            Assert.Equal(GameObject.Find("Yer18").transform.position.x, tas.transform.position.x);
            // Yer4 is occupied, so the tile stays in Yer18.
            o.Host.Komut("drag Yer18 Yer4");
            Assert.Same(tas, YerdekiTas(18));
            // TasAt7 is not a slot the tile can take, so it returns to Yer18 and its y position.
            o.Host.Komut("drag Yer18 TasAt7");
            Assert.Same(tas, YerdekiTas(18));
            Assert.Equal(GameObject.Find("Yer18").transform.position.y, tas.transform.position.y);
        }
    }

    // Lays a winning rack: a run of ten, a run of four, and the tile to drop in Yer15.
    static void Diz(bool gecerli, bool okey)
    {
        // Slots 1 to 10 get Kirmizi 1 to 10 and slots 11 to 14 get Mavi 6 to 9 (11 - 5 = 6, 14 - 5
        // = 9).
        for (int i = 1; i < 15; i++)
        {
            TasSp t = YerdekiTas(i);
            t.Renk = i < 11 ? "Kirmizi" : "Mavi";
            t.Sayi = i < 11 ? i : i - 5;
            t.Okey = false;
        }
        // A Sari tile in Yer12 breaks the Mavi run, so the rack can no longer finish.
        if (!gecerli) YerdekiTas(12).Renk = "Sari";
        // Yer15 keeps its dealt colour and number; only the okey flag is set, and that tile is the
        // one dropped on BosTas1 to finish.
        YerdekiTas(15).Okey = okey;
    }

    [Fact]
    public void AValidFinishWithAnOkeyDoublesThePotAndANewRoundFollows()
    {
        // A 1.5 second pause before the next game keeps the wait for the new round short.
        using (Oyun o = new Oyun(yeniOyunSure: 1.5))
        {
            o.Masa("ali@example.com", "Ali");
            Diz(true, true);
            o.Host.Komut("drag Yer15 BosTas1");
            o.Bekle(() => Oyun.Ekranda("OyunBitis"));
            Assert.Equal("Tebrikler Kazandiniz.", Oyun.Yazi("TxtTebrik"));
            Assert.Equal("Kazanan : Ali", Oyun.Yazi("TxtKazanan"));
            Assert.Equal("Kazanilan Puan : 100", Oyun.Yazi("TxtPuan"));
            // Only the 14 tiles left on the rack are shown; the tile dropped to finish is not
            // among them.
            Assert.Equal(14, Oyun.Taslar("BitenTas").Length);
            Assert.Equal("20", Oyun.Yazi("TxtSure"));

            o.Bekle(() => !Oyun.Ekranda("OyunBitis") && !Oyun.Ekranda("Loading"));
            // Waits until the new round's deal shows the winner's total as 1000.
            o.Bekle(() => Oyun.Yazi("TxtPuan1") == "1000");
            Assert.Equal(15, Oyun.Taslar("Oyuncu").Length);
            Assert.Empty(Oyun.Taslar("BitenTas"));
            Assert.Equal("100", Oyun.Yazi("TxtMasaPuan"));
        }
    }

    [Fact]
    public void AnInvalidFinishSendsTheTileBack()
    {
        using (Oyun o = new Oyun())
        {
            o.Masa("ali@example.com", "Ali");
            Diz(false, false);
            TasSp tas = YerdekiTas(15);
            o.Host.Komut("drag Yer15 BosTas1");
            // A rejected finish returns the tile to the rack with its Oyuncu tag and leaves it in
            // Yer15.
            Assert.Equal("Oyuncu", tas.tag);
            Assert.Same(tas, YerdekiTas(15));
            // The half-second wait checks that the end panel does not appear late.
            o.Host.Bekle(0.5);
            Assert.False(Oyun.Ekranda("OyunBitis"));
        }
    }

    [Fact]
    public void ChatIsShownAndSentToTheOtherPlayer()
    {
        using (Oyun o = new Oyun())
        {
            o.Masa("ali@example.com", "Ali");
            o.Host.Komut("press MsgBoxShow");
            o.Host.Komut("type MsgBox/TxtBox Merhaba");
            o.Host.Komut("press MsgPost");
            Assert.Equal("Merhaba", Oyun.Yazi("TxtChatYer/TxtChat1"));
            Assert.False(Oyun.Ekranda("MsgBox"));
            // With the box already closed, posting again leaves the shown chat line as it was.
            o.Host.Komut("press MsgPost");
            Assert.Equal("Merhaba", Oyun.Yazi("TxtChatYer/TxtChat1"));

            // Typed on the on-screen keyboard, then closed with Done.
            o.Host.Komut("press MsgBoxShow");
            o.Host.Komut("press OpenBoard");
            // The keyboard is a private field, read by reflection so the test can set its text
            // directly.
            TouchScreenKeyboard klavye = (TouchScreenKeyboard)typeof(GameScene)
                .GetField("keyboard", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(Camera.main.GetComponent<GameScene>());
            klavye.active = true;
            klavye.text = "Nasilsin";
            // One frame runs while the keyboard is active, so the scene reads its text before it
            // is closed.
            o.Host.Kare();
            klavye.active = false;
            o.Host.Komut("press MsgPost");
            Assert.Equal("Nasilsin", Oyun.Yazi("TxtChatYer/TxtChat1"));

            // The second player runs as its own process; its commands, split on ";", log in as
            // Veli, join and post "Selam" to seat 2.
            o.Oyuncu("veli@example.com", "wait 4;type NickBox/TxtBox Veli;press NickPost;wait 1;press Oyna;wait 3;" +
                "type MsgBox/TxtBox Selam;press MsgPost;wait 1");
            o.Bekle(() => Oyun.Yazi("TxtChatYer/TxtChat2") == "Selam", 20);
            Assert.Equal("Veli", Oyun.Yazi("TxtNick2"));
        }
    }

    [Fact]
    public void ALeavingPlayerBecomesARobotForTheOthers()
    {
        using (Oyun o = new Oyun())
        {
            o.Masa("ali@example.com", "Ali");
            // Veli joins, then leaves with OyunCik; the other player should see seat 2 turn into a
            // robot with 0 points.
            System.Diagnostics.Process veli = o.Oyuncu("veli@example.com",
                "wait 4;type NickBox/TxtBox Veli;press NickPost;wait 1;press Oyna;wait 3;press OyunCik;wait 1;show");
            o.Bekle(() => Oyun.Yazi("TxtNick2") == "Veli", 20);
            o.Bekle(() => Oyun.Yazi("TxtNick2") == "Robot", 20);
            Assert.Equal("0", Oyun.Yazi("TxtPuan2"));
            // ReadToEnd returns only once the process ends after its quit, so the whole output is
            // there to check.
            string cikti = veli.StandardOutput.ReadToEnd();
            Assert.Contains("Reklam gosteriliyor.", cikti);
            // The last "level" line in the output must name level 1, so the leaving player ends up
            // back at the menu.
            Assert.Contains("level 1", cikti.Substring(cikti.LastIndexOf("level")));
        }
    }
}
