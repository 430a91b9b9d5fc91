// Stand-in for 2D Toolkit (tk2dTextMesh, tk2dSprite) and the scenes' input field (TextBox).
// The tile sheet's art is a blank placeholder: the collection holds only the names taslar_01..taslar_56.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;

    // What is on screen: the text at the last Commit.
    public string CommittedText { get; private set; }

    public void Commit() { CommittedText = text; }
}

public class tk2dSprite : MonoBehaviour
{
    static string[] taslar = Koleksiyon();

    public int spriteId;

    public string SpriteName { get { return taslar[spriteId]; } }

    public int GetSpriteIdByName(string name) { return System.Array.IndexOf(taslar, name); }

    static string[] Koleksiyon()
    {
        string[] adlar = new string[56];
        for (int i = 0; i < adlar.Length; i++) adlar[i] = "taslar_" + (i + 1).ToString("00");
        return adlar;
    }
}

public class TextBox : MonoBehaviour
{
    public string Text = string.Empty;
}
