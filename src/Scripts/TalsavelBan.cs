/*
 * Splash scene that fixes the camera aspect and loads scene 1 after three seconds; the timer
 * restarts so the load isn't requested again on following frames.
 */
using UnityEngine;

public class TalsavelBan : MonoBehaviour
{

    float MsgStartTime;
    float MsgRoundTimeLeft;

    // Use this for initialization
    void Start()
    {
        camera.aspect = 1.67F;
        MsgStartTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        EkranGec();
    }

    void EkranGec()
    {
        MsgRoundTimeLeft = Time.time - MsgStartTime;
        if (MsgRoundTimeLeft >= 3)
        {
            Application.LoadLevel(1);
            MsgStartTime = Time.time;
            MsgRoundTimeLeft = 0;
        }
    }
}
