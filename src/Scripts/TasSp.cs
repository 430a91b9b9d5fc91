/*
 * Tile sprite behaviour. Start picks the tk2d sprite from Renk and Sayi. The tile is dragged with
 * the mouse, or through AndroidTouch, which replays touch phases as the mouse handlers. On
 * release, OnMouseUp checks in order for OyunBitis, the TasAtYer slot, the tile named BosTas1 and
 * a TasAt8-tagged tile. It raises the matching event through Events with the tile's GameObject;
 * any other tile snaps to one of the rack slots Yer1 to Yer20. The slot holding a tile is recorded
 * both in Yer here and in that slot's TasYer.TasObj, and YerPos changes the two together.
 */
using UnityEngine;

public class TasSp : MonoBehaviour
{
    /// <summary>
    /// Listeners receive the action name and the tile's GameObject.
    /// </summary>
    public delegate void EventHandler(string param, Object obj);
    public event EventHandler Events;

    /// <summary>
    /// The defaults describe Kirmizi 1 of set 1; these fields mirror a TasEngine tile, and Renk and
    /// Sayi choose the sprite in Start.
    /// </summary>
    public string Renk = "Kirmizi";
    public int Sayi = 1;
    public int Kat = 1;
    public int Durum = 0;
    public bool Gosterge = false;
    public bool Okey = false;
    /// <summary>
    /// Only dragable tiles follow the pointer or react to touches; dragging stays true from a press
    /// or drag until the release.
    /// </summary>
    public bool dragable;
    public bool dragging;
    public int Sira = 0;
    /// <summary>
    /// Name of the rack slot object holding this tile; it stays empty until YerPos places the tile.
    /// </summary>
    public string Yer = string.Empty;

    void Start()
    {
        TasSekil();
    }

    void Update()
    {
        // Touch input is polled every frame here, because the OnMouse callbacks come from mouse
        // input.
        if (dragable)
            AndroidTouch();
    }

    void TasSekil()
    {
        // Number n maps to sprite n+1 for Kirmizi, n+15 for Sari, n+29 for Siyah and n+43 for
        // Mavi, so Siyah 5 is taslar_34. Sahte uses 15 and Bos uses 29. Any other Renk, or a Sayi
        // outside 1 to 13, leaves the sprite unchanged.
        tk2dSprite sprTas = GetComponent<tk2dSprite>();

        if (Renk == "Kirmizi")
        {
            if (Sayi == 1)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_02");
            }
            else if (Sayi == 2)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_03");
            }
            else if (Sayi == 3)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_04");
            }
            else if (Sayi == 4)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_05");
            }
            else if (Sayi == 5)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_06");
            }
            else if (Sayi == 6)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_07");
            }
            else if (Sayi == 7)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_08");
            }
            else if (Sayi == 8)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_09");
            }
            else if (Sayi == 9)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_10");
            }
            else if (Sayi == 10)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_11");
            }
            else if (Sayi == 11)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_12");
            }
            else if (Sayi == 12)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_13");
            }
            else if (Sayi == 13)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_14");
            }
        }
        else if (Renk == "Sari")
        {
            if (Sayi == 1)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_16");
            }
            else if (Sayi == 2)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_17");
            }
            else if (Sayi == 3)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_18");
            }
            else if (Sayi == 4)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_19");
            }
            else if (Sayi == 5)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_20");
            }
            else if (Sayi == 6)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_21");
            }
            else if (Sayi == 7)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_22");
            }
            else if (Sayi == 8)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_23");
            }
            else if (Sayi == 9)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_24");
            }
            else if (Sayi == 10)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_25");
            }
            else if (Sayi == 11)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_26");
            }
            else if (Sayi == 12)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_27");
            }
            else if (Sayi == 13)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_28");
            }
        }
        else if (Renk == "Siyah")
        {
            if (Sayi == 1)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_30");
            }
            else if (Sayi == 2)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_31");
            }
            else if (Sayi == 3)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_32");
            }
            else if (Sayi == 4)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_33");
            }
            else if (Sayi == 5)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_34");
            }
            else if (Sayi == 6)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_35");
            }
            else if (Sayi == 7)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_36");
            }
            else if (Sayi == 8)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_37");
            }
            else if (Sayi == 9)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_38");
            }
            else if (Sayi == 10)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_39");
            }
            else if (Sayi == 11)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_40");
            }
            else if (Sayi == 12)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_41");
            }
            else if (Sayi == 13)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_42");
            }
        }
        else if (Renk == "Mavi")
        {
            if (Sayi == 1)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_44");
            }
            else if (Sayi == 2)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_45");
            }
            else if (Sayi == 3)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_46");
            }
            else if (Sayi == 4)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_47");
            }
            else if (Sayi == 5)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_48");
            }
            else if (Sayi == 6)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_49");
            }
            else if (Sayi == 7)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_50");
            }
            else if (Sayi == 8)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_51");
            }
            else if (Sayi == 9)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_52");
            }
            else if (Sayi == 10)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_53");
            }
            else if (Sayi == 11)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_54");
            }
            else if (Sayi == 12)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_55");
            }
            else if (Sayi == 13)
            {
                sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_56");
            }
        }
        else if (Renk == "Sahte")
        {
            sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_15");
        }
        else if (Renk == "Bos")
        {
            sprTas.spriteId = sprTas.GetSpriteIdByName("taslar_29");
        }
    }

    void OnMouseUp()
    {
        // Cleared first so AndroidTouch stops forwarding moves after the release.
        dragging = false;

        // Checked before anything else, and the early return means no slot logic runs for this
        // drop.
        if (OyunBitisYer())
        {
            EventsAction("OyunBitis", gameObject);
            return;
        }

        if (TasAtYer())
        {
            // Only the event is raised; the tile stays where it was dropped, and the listener
            // decides what follows.
            EventsAction("TasAtYer", gameObject);
        }
        else if (transform.name == "BosTas1")
        {
            if (dragable)
            {
                EventsAction("TasCek", gameObject);
                // Fixed world spot that BosTas1 returns to after raising TasCek.
                transform.position = new Vector3(0.098f, 1.29f, -3);
            }
        }
        else if (transform.tag == "TasAt8")
        {
            // The tile stays where it was dropped, and the listener handles its position.
            EventsAction("TasYanCek", gameObject);

        }
        else
        {
            // Any other tile snaps to a free rack slot or back to its old one; z returns to -2
            // after OnMouseDown lifted it to -200.
            YerPos();
            transform.position = new Vector3(transform.position.x, transform.position.y, -2);
        }
    }

    bool OyunBitisYer()
    {
        // Same size as TasYer's Genislik and Yukseklik; the box is centred on this tile.
        double dWidth = 0.265;
        double dHeight = 0.34;

        // As in TasYer, the Start values are the right and upper edges and the End values the left
        // and lower: a tile at x = 1.0 gives XStart 1.1325 and XEnd 0.8675.
        double XStart = transform.position.x + (dWidth / 2);
        double YStart = transform.position.y + (dHeight / 2);
        double XEnd = transform.position.x - (dWidth / 2);
        double YEnd = transform.position.y - (dHeight / 2);

        // True only for an "Oyuncu"-tagged tile whose box strictly contains BosTas1's centre, so a
        // centre exactly on an edge doesn't count.
        TasSp oTasSp = GameObject.Find("BosTas1").GetComponent<TasSp>();

        if (transform.tag == "Oyuncu")
        {
            if (oTasSp.transform.position.x < XStart)
            {
                if (oTasSp.transform.position.x > XEnd)
                {
                    if (oTasSp.transform.position.y < YStart)
                    {
                        if (oTasSp.transform.position.y > YEnd)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    void OnMouseDown()
    {
        // A z of -200 keeps the held tile in front of the others.
        transform.position = new Vector3(transform.position.x, transform.position.y, -200);
    }

    void OnMouseDrag()
    {
        if (dragable)
        {
            dragging = true;
            // Only x and y of the converted point are used; z keeps the lifted value set on press.
            Vector3 screenPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.position = new Vector3(screenPos.x, screenPos.y, transform.position.z);
        }
    }

    public void YerPos()
    {
        // Looks up the slots Yer1 to Yer20 by name and acts on the first whose box strictly
        // contains the tile's centre.
        for (int i = 1; i < 21; i++)
        {
            TasYer oTasYer = GameObject.Find("Yer" + i).GetComponent<TasYer>();
            if (transform.position.x < oTasYer.XStart)
            {
                if (transform.position.x > oTasYer.XEnd)
                {
                    if (transform.position.y < oTasYer.YStart)
                    {
                        if (transform.position.y > oTasYer.YEnd)
                        {
                            // For a free slot, the previous slot is cleared first; then this slot
                            // takes the tile, and the tile snaps to the slot's centre.
                            if (oTasYer.TasObj == null)
                            {
                                if (Yer != string.Empty)
                                {
                                    TasYer OldTasYer = GameObject.Find(Yer).GetComponent<TasYer>();
                                    OldTasYer.TasObj = null;
                                }
                                oTasYer.TasObj = gameObject;
                                Yer = oTasYer.transform.name;
                                transform.position = new Vector3(oTasYer.transform.position.x, oTasYer.transform.position.y, transform.position.z);
                            }
                            else
                            {
                                // For an occupied slot, including the one the tile already sits
                                // in, the tile goes back to the slot named in Yer.
                                TasYer OldTasYer = GameObject.Find(Yer).GetComponent<TasYer>();
                                transform.position = new Vector3(OldTasYer.transform.position.x, OldTasYer.transform.position.y, transform.position.z);
                            }
                            // Returns after the first containing slot, whether or not the tile
                            // moved into it.
                            return;
                        }
                    }
                }
            }
        }
        // When the tile is dropped outside every slot it returns to the slot named in Yer, so this
        // path expects Yer to be set.
        TasYer oldTasYer = GameObject.Find(Yer).GetComponent<TasYer>();
        transform.position = new Vector3(oldTasYer.transform.position.x, oldTasYer.transform.position.y, transform.position.z);
    }

    bool TasAtYer()
    {
        // The slot name is read from the GameScene on the main camera on each drop, so it can
        // change during play.
        string TasAtYer = Camera.mainCamera.GetComponent<GameScene>().TasAtYer;
        TasYer oTasYer = GameObject.Find(TasAtYer).GetComponent<TasYer>();
        // BosTas1 and TasAt8 tiles never count for this check, and the slot must also be empty.
        if (name != "BosTas1" && tag != "TasAt8")
        {
            if (transform.position.x < oTasYer.XStart)
            {
                if (transform.position.x > oTasYer.XEnd)
                {
                    if (transform.position.y < oTasYer.YStart)
                    {
                        if (transform.position.y > oTasYer.YEnd && oTasYer.TasObj == null)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
    void AndroidTouch()
    {
        // Only single-finger input is handled; the raycast decides whether this tile is under the
        // finger.
        if (Input.touchCount == 1)
        {
            Touch touch = Input.touches[0];

            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit hit;
            bool dr = false;
            if (Physics.Raycast(ray, out hit))
            {
                // The hit is matched by name, so tiles sharing a name all respond to the same
                // touch.
                if (hit.transform.name == transform.name)
                {
                    dr = true;
                }
            }
            switch (touch.phase)
            {
                // Only Began needs a hit; the later phases go by the dragging flag alone, so the
                // tile keeps following even after the finger leaves it.
                case TouchPhase.Began:

                    if (dr == true)
                    {
                        OnMouseDown();
                        dragging = true;
                    }
                    break;
                // Ended and Canceled both finish the drag as a mouse release would.
                case TouchPhase.Ended:
                    if (dragging == true)
                        OnMouseUp();
                    break;
                case TouchPhase.Canceled:
                    if (dragging == true)
                        OnMouseUp();
                    break;
                case TouchPhase.Moved:
                    if (dragging == true)
                    {
                        // OnMouseDrag places the tile from Input.mousePosition, not from
                        // touch.position.
                        OnMouseDrag();
                    }
                    break;
            }
        }
    }

    public void EventsAction(string param, Object obj)
    {
        // The null check lets a tile with no subscriber raise events without throwing.
        if (Events != null)
            Events(param, obj);
    }
}
