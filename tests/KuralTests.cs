/*
 * Checks game rules without a server: tile sprite faces chosen from colour and number, the deal
 * made by GameEngine, and the group check that decides whether a rack may end the game. The deal
 * test reads tiles by state through TasEngine and then draws from a pool cut down to two tiles.
 * The group test lays named tiles into Yer slots and calls the private OyunBitisOn by reflection.
 * The Tas helper builds each tile from a short name.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class KuralTests
{
    [Theory]
    [InlineData("Kirmizi", 1, "taslar_02")]
    [InlineData("Sari", 13, "taslar_28")]
    [InlineData("Siyah", 7, "taslar_36")]
    [InlineData("Mavi", 10, "taslar_53")]
    [InlineData("Sahte", 0, "taslar_15")]
    [InlineData("Bos", 0, "taslar_29")]
    public void TileFacesFollowColourAndNumber(string renk, int sayi, string yuz)
    {
        GameObject g = new GameObject("Tas");
        TasSp t = g.AddComponent<TasSp>();
        g.AddComponent<tk2dSprite>();
        t.Renk = renk;
        t.Sayi = sayi;
        GameObject.Cagir(t, "Start");
        Assert.Equal(yuz, g.GetComponent<tk2dSprite>().SpriteName);
        Object.Destroy(g);
    }

    [Fact]
    public void DealingGivesTheIndicatorOkeysAndRacks()
    {
        GameEngine oyun = new GameEngine();
        for (int s = 1; s < 5; s++) oyun.OyuncuTasDagit(s);
        TasEngine tas = oyun.getTasEng();

        // States 0 to 9 together must hold all 106 tiles, so no tile is lost or counted twice
        // while dealing.
        Assert.Equal(106, Enumerable.Range(0, 10).Sum(d => tas.getDurum(d).Count));
        // Player 1 gets one tile more than the others: 15 against 14.
        Assert.Equal(15, tas.getDurum(1).Count);
        Assert.Equal(14, tas.getDurum(4).Count);
        // 106 less 15 and three racks of 14 leaves 49, and the indicator sits in state 9, so 48
        // stay in the pool.
        Assert.Equal(48, tas.getDurum(0).Count);
        TasHash g = tas.getGosterge();
        Assert.Single(tas.getDurum(9).Values);
        Assert.True(g.Gosterge);
        Assert.NotEqual("Sahte", g.Renk);

        TasHash[] okeyler = Enumerable.Range(0, 10).SelectMany(d => tas.getDurum(d).Values.Cast<TasHash>()).Where(t => t.Okey).ToArray();
        Assert.Equal(2, okeyler.Length);
        Assert.All(okeyler, t => Assert.Equal(g.Renk, t.Renk));
        // The okey is the indicator's number plus one, wrapping at 13: indicator 12 gives 13,
        // indicator 13 gives 1.
        Assert.All(okeyler, t => Assert.Equal(g.Sayi == 13 ? 1 : g.Sayi + 1, t.Sayi));

        // With two tiles left in the pool, draws reach both.
        foreach (TasHash t in tas.getDurum(0).Values.Cast<TasHash>().Skip(2).ToArray()) tas.setDurum(t, 5);
        // Kat is part of the key, so tiles with equal colour and number are still counted apart.
        System.Collections.Generic.HashSet<string> cekilen = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 20; i++)
        {
            TasHash t = tas.RasgeleTas(1);
            cekilen.Add(t.Renk + t.Sayi + "-" + t.Kat);
            // Each drawn tile goes back to state 0, so the pool stays at two and all 20 draws pick
            // from the same pair.
            tas.setDurum(t, 0);
        }
        Assert.Equal(2, cekilen.Count);
    }

    // Groups on the rack, "|" between them, with the indicator Kirmizi12 (okey Kirmizi13).
    [Theory]
    [InlineData("Kirmizi1 Kirmizi2 Kirmizi3 Kirmizi4", true)]
    [InlineData("Mavi3 Mavi2 Mavi1", true)]
    [InlineData("Sari11 Sari12 Sari13 Sari1", true)]
    [InlineData("Sari7 Mavi7 Siyah7 | Kirmizi7 Sari7 Mavi7 Siyah7", true)]
    [InlineData("Mavi4 Okey Mavi6 | Okey Sari9 Siyah9", true)]
    [InlineData("Kirmizi11 Kirmizi12 Sahte", true)]
    [InlineData("Kirmizi1 Kirmizi2", false)]
    [InlineData("Kirmizi1 Kirmizi2 Kirmizi4", false)]
    [InlineData("Kirmizi1 Kirmizi2 Kirmizi3 | Sari5", false)]
    [InlineData("Sari7 Sari7 Mavi7", false)]
    [InlineData("Sari7 Mavi7 Siyah8", false)]
    [InlineData("Kirmizi3 Mavi4 Kirmizi5", false)]
    [InlineData("Mavi10 Mavi11 Sahte", false)]
    [InlineData("Mavi1 Okey Mavi7", false)]
    [InlineData("Sari11 Sari12 Sari1", false)]
    public void GroupsEndTheGameOnlyWhenValid(string gruplar, bool gecerli)
    {
        Host host = new Host(2);
        GameObject gosterge = Tas("Kirmizi12");
        gosterge.tag = "Gosterge";
        // Slots fill from Yer1, and the extra yer++ after each group leaves one empty slot between
        // groups: "Sari7 Mavi7 Siyah7 | Kirmizi7 Sari7 Mavi7 Siyah7" fills Yer1-3, skips Yer4 and
        // fills Yer5-8.
        int yer = 1;
        foreach (string grup in gruplar.Split('|'))
        {
            foreach (string ad in grup.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
                GameObject.Find("Yer" + yer++).GetComponent<TasYer>().TasObj = Tas(ad);
            yer++;
        }
        while (GameObject.FindGameObjectsWithTag("Oyuncu").Length < 15) Tas("Mavi1");

        GameScene oyun = Camera.main.GetComponent<GameScene>();
        // OyunBitisOn is non-public, so it is fetched by reflection, called with no arguments and
        // its result cast to bool.
        MethodInfo bitis = typeof(GameScene).GetMethod("OyunBitisOn", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(gecerli, (bool)bitis.Invoke(oyun, null));
    }

    /// <summary>
    /// "Okey" makes an okey flagged as Kirmizi 13; any other name splits into leading letters for
    /// the colour and the rest as the number, so "Sari11" gives Sari and 11, and a name with no
    /// digits such as "Sahte" gets 0.
    /// </summary>
    static GameObject Tas(string ad)
    {
        GameObject g = new GameObject(ad);
        g.tag = "Oyuncu";
        TasSp t = g.AddComponent<TasSp>();
        t.Okey = ad == "Okey";
        t.Renk = t.Okey ? "Kirmizi" : new string(ad.TakeWhile(char.IsLetter).ToArray());
        t.Sayi = t.Okey ? 13 : ad.Length > t.Renk.Length ? int.Parse(ad.Substring(t.Renk.Length)) : 0;
        return g;
    }
}
