/*
 * Static fields that carry the connection and player identity between scenes.
 */
using UnityEngine;
using Sfs2X;

public class SharedCls
{
    public static SmartFox SmFox;
    public static string Email;
    public static bool Internet;
    public static string NickName;
    public static string MasaName;
}
