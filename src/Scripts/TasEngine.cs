/*
 * Models an okey set of 106 tiles in a Hashtable keyed 0 to 105. CreateTas fills it, and the other
 * methods read tiles by walking keys 0 to Count-1. Durum holds a tile's state: Durum 0 is the pool
 * that RasgeleTas and OkeyBelirle draw from, and 9 marks the indicator. To change a tile, the
 * methods find its key with getKey, which matches colour, number and set, then write it back with
 * ChangeHash. getDurum, getGosterge and getYanTas are read-only queries over the same table.
 */
using UnityEngine;
using System.Collections;

public class TasEngine
{
    /// <summary>
    /// Keys are the ints 0 to 105; every lookup loop depends on them being consecutive from 0.
    /// </summary>
    Hashtable TasData;

    public TasEngine()
    {
        TasData = new Hashtable();

        CreateTas();
    }

    public void CreateTas()
    {
        TasHash NewTas;

        // Keys 0 to 51 are the first set (Kat 1), 13 numbers for each of four colours, and keys 52
        // to 103 the second set (Kat 2). For example, i = 30 is Siyah 5 of set 1 (30 - 25), and i
        // = 70 is Sari 6 of set 2 (70 - 64).
        for (int i = 0; i < 104; i++)
        {
            if (i < 13)
            {
                NewTas = new TasHash();
                NewTas.Renk = "Kirmizi";
                NewTas.Sayi = i + 1;
                NewTas.Kat = 1;
                NewTas.Durum = 0;
                NewTas.Gosterge = false;
                NewTas.Okey = false;
                NewTas.Sira = 0;
                TasData.Add(i, NewTas);
            }
            else if (i < 26)
            {
                NewTas = new TasHash();
                NewTas.Renk = "Sari";
                NewTas.Sayi = (i - 12);
                NewTas.Kat = 1;
                NewTas.Durum = 0;
                NewTas.Gosterge = false;
                NewTas.Okey = false;
                NewTas.Sira = 0;
                TasData.Add(i, NewTas);
            }
            else if (i < 39)
            {
                NewTas = new TasHash();
                NewTas.Renk = "Siyah";
                NewTas.Sayi = (i - 25);
                NewTas.Kat = 1;
                NewTas.Durum = 0;
                NewTas.Gosterge = false;
                NewTas.Okey = false;
                NewTas.Sira = 0;
                TasData.Add(i, NewTas);
            }
            else if (i < 52)
            {
                NewTas = new TasHash();
                NewTas.Renk = "Mavi";
                NewTas.Sayi = (i - 38);
                NewTas.Kat = 1;
                NewTas.Durum = 0;
                NewTas.Gosterge = false;
                NewTas.Okey = false;
                NewTas.Sira = 0;
                TasData.Add(i, NewTas);
            }
            else if (i < 65)
            {
                NewTas = new TasHash();
                NewTas.Renk = "Kirmizi";
                NewTas.Sayi = (i - 51);
                NewTas.Kat = 2;
                NewTas.Durum = 0;
                NewTas.Gosterge = false;
                NewTas.Okey = false;
                NewTas.Sira = 0;
                TasData.Add(i, NewTas);
            }
            else if (i < 78)
            {
                NewTas = new TasHash();
                NewTas.Renk = "Sari";
                NewTas.Sayi = (i - 64);
                NewTas.Kat = 2;
                NewTas.Durum = 0;
                NewTas.Gosterge = false;
                NewTas.Okey = false;
                NewTas.Sira = 0;
                TasData.Add(i, NewTas);
            }
            else if (i < 91)
            {
                NewTas = new TasHash();
                NewTas.Renk = "Siyah";
                NewTas.Sayi = (i - 77);
                NewTas.Kat = 2;
                NewTas.Durum = 0;
                NewTas.Gosterge = false;
                NewTas.Okey = false;
                NewTas.Sira = 0;
                TasData.Add(i, NewTas);
            }
            else if (i < 104)
            {
                NewTas = new TasHash();
                NewTas.Renk = "Mavi";
                NewTas.Sayi = (i - 90);
                NewTas.Kat = 2;
                NewTas.Durum = 0;
                NewTas.Gosterge = false;
                NewTas.Okey = false;
                NewTas.Sira = 0;
                TasData.Add(i, NewTas);
            }
        }

        // Two Sahte tiles with Sayi 0 take keys 104 and 105 and differ only in Kat.
        NewTas = new TasHash();
        NewTas.Renk = "Sahte";
        NewTas.Sayi = 0;
        NewTas.Kat = 1;
        NewTas.Durum = 0;
        NewTas.Gosterge = false;
        NewTas.Okey = false;
        NewTas.Sira = 0;
        TasData.Add(104, NewTas);
        NewTas = new TasHash();
        NewTas.Renk = "Sahte";
        NewTas.Sayi = 0;
        NewTas.Kat = 2;
        NewTas.Durum = 0;
        NewTas.Gosterge = false;
        NewTas.Okey = false;
        NewTas.Sira = 0;
        TasData.Add(105, NewTas);
    }

    public TasHash RasgeleTas(int pDurum)
    {
        // Each call makes a new clock-seeded Random; the 20 ms pause below spaces out back-to-back
        // calls so their seeds differ.
        System.Random rnd = new System.Random();
        // getDurum renumbers the matching tiles from 0, so r indexes that subset, not TasData.
        Hashtable OrtaTaslar = getDurum(0);

        int r = rnd.Next(OrtaTaslar.Count);
        System.Threading.Thread.Sleep(20);
        TasHash oTas = (TasHash)OrtaTaslar[r];
        oTas.Durum = pDurum;
        int oKey = getKey(oTas);
        // Writes the drawn tile back under its own key with its new Durum, so later draws from the
        // Durum-0 pool skip it.
        ChangeHash(oKey, oTas);

        return oTas;
    }

    public TasHash getGosterge()
    {
        // Returns the first tile flagged Gosterge with Durum 9, or a new empty TasHash if no
        // indicator is set.
        for (int i = 0; i < TasData.Count; i++)
        {
            TasHash oTas = (TasHash)TasData[i];
            if (oTas.Gosterge && oTas.Durum == 9)
            {
                return oTas;
            }
        }
        return new TasHash();
    }

    /// <summary>
    /// Picks a random non-Sahte tile from the Durum-0 pool as the indicator, then flags okey tiles
    /// of the same colour.
    /// </summary>
    public void OkeyBelirle()
    {
        System.Random rnd = new System.Random();
        Hashtable OrtaTaslar = getDurum(0);
        for (int i = 0; i < TasData.Count; i++)
        {
            TasHash oT = (TasHash)OrtaTaslar[i];
            if (oT.Renk == "Sahte")
            {
                OrtaTaslar.Remove(i);
            }
        }
        int r = rnd.Next(OrtaTaslar.Count);
        TasHash oTas = (TasHash)OrtaTaslar[r];
        // getGosterge looks for exactly this pair of Durum 9 and Gosterge.
        oTas.Durum = 9;
        oTas.Gosterge = true;
        int oKey = getKey(oTas);
        ChangeHash(oKey, oTas);

        for (int i = 0; i < 104; i++)
        {
            TasHash obTas = (TasHash)OrtaTaslar[i];
            if (obTas.Renk == oTas.Renk)
            {
                // The okey is the indicator's colour at the next number, wrapping 13 to 1:
                // indicator Mavi 7 flags Mavi 8, and indicator Sari 13 flags Sari 1.
                if (oTas.Sayi == 13)
                {
                    if (obTas.Sayi == 1)
                    {
                        obTas.Okey = true;
                        oKey = getKey(obTas);
                        ChangeHash(oKey, obTas);
                    }
                }
                else
                {
                    if (oTas.Sayi + 1 == obTas.Sayi)
                    {
                        obTas.Okey = true;
                        oKey = getKey(obTas);
                        ChangeHash(oKey, obTas);
                    }
                }
            }
        }
    }

    public void ChangeHash(int pKey, TasHash pTas)
    {
        // Hashtable.Add throws on an existing key, so the old entry is removed first.
        TasData.Remove(pKey);
        TasData.Add(pKey, pTas);
    }

    public int getKey(TasHash pTas)
    {
        // Returns the first key matching colour, number and set. A tile that matches nothing
        // yields 0, which is also a real key (Kirmizi 1 of set 1).
        for (int i = 0; i < TasData.Count; i++)
        {
            TasHash oTas = (TasHash)TasData[i];
            if (pTas.Renk == oTas.Renk && pTas.Sayi == oTas.Sayi && pTas.Kat == oTas.Kat)
            {
                return i;
            }
        }
        return 0;
    }

    public Hashtable getDurum(int pDurum)
    {
        // Result keys are renumbered from 0 in TasData order: if only keys 3 and 8 have the state,
        // they come back as 0 and 1.
        Hashtable oData = new Hashtable();
        int quantity = 0;
        for (int i = 0; i < TasData.Count; i++)
        {
            TasHash oTas = (TasHash)TasData[i];
            if (oTas.Durum == pDurum)
            {
                oData.Add(quantity, oTas);
                quantity += 1;
            }
        }
        return oData;
    }

    public void setDurum(TasHash pTas, int pDurum)
    {
        // getKey is evaluated twice and gives the same key both times, since Durum isn't part of
        // the match.
        TasHash oTas = (TasHash)TasData[getKey(pTas)];
        oTas.Durum = pDurum;
        ChangeHash(getKey(pTas), oTas);
    }

    public TasHash getYanTas(int pDurum, int Sira)
    {
        // Returns the first tile with both the given Sira and Durum, or a new empty TasHash if
        // none matches.
        for (int i = 0; i < TasData.Count; i++)
        {
            TasHash obTas = (TasHash)TasData[i];
            if (obTas.Sira == Sira && obTas.Durum == pDurum)
            {
                return obTas;
            }
        }
        return new TasHash();
    }
}
