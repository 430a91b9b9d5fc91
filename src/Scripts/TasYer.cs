/*
 * Rack slot whose Start computes a hit box around its position; TasObj holds the tile currently in
 * it, which TasSp.YerPos keeps up to date.
 */
using UnityEngine;

public class TasYer : MonoBehaviour
{
    public GameObject TasObj;
    public double XStart;
    public double YStart;
    public double XEnd;
    public double YEnd;
    public double Genislik = 0.265;
    public double Yukseklik = 0.34;

    void Start()
    {
        XStart = transform.position.x + (Genislik / 2);
        YStart = transform.position.y + (Yukseklik / 2);
        XEnd = transform.position.x - (Genislik / 2);
        YEnd = transform.position.y - (Yukseklik / 2);
    }
}
