/// <summary>
/// A plain value type with eight public fields and no behaviour.
/// </summary>
public struct TasHash
{
    public string Renk;
    public int Sayi;
    public int Kat;
    public int Durum;
    public bool Gosterge;
    public bool Okey;
    public int Sira;
    public int Group;
}
