/*
 * Shrinks the object's X scale from a start width toward zero over 35 seconds, one step per whole
 * second, once Play is called, then stops.
 */
using UnityEngine;

public class ImlecAnim : MonoBehaviour
{

    float startTime;
    float roundTimeLeft;
    bool StartPlay;
    float dStartW;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (StartPlay)
        {
            roundTimeLeft = Time.time - startTime;
            int dsn = (int)roundTimeLeft;
            // Width lost per whole second: a start width of 7 gives 0.2, so after 10 seconds the X
            // scale is 5.
            float dkl = dStartW / 35f;
            this.transform.localScale = new Vector3(dStartW - (dkl * dsn), 1F, 1F);
            if (roundTimeLeft >= 35f)
            {
                startTime = Time.time;
                roundTimeLeft = 0;
                StartPlay = false;
            }
        }
    }

    public void Play(float pStartW)
    {
        dStartW = pStartW;
        startTime = Time.time;
        roundTimeLeft = 0;
        this.transform.localScale = new Vector3(pStartW, 1F, 1F);
        StartPlay = true;
    }

}
