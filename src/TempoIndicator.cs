/*
 * While isOn, grows this object from zero to scale 4 across each beat, then resets it.
 */
using UnityEngine;

public class TempoIndicator : MonoBehaviour
{
    public float secondPerBeat;
    public bool isOn;
    float t;

    // Update is called once per frame
    void Update()
    {
        if(isOn == true){
            t += (Time.deltaTime / secondPerBeat);
            this.transform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(4f, 4f, 4f), t);
            // Lerp clamps t at 1, so full size is reached exactly once a beat has passed.
            if(this.transform.localScale == new Vector3(4f,4f,4f)){
                t = 0;
                this.transform.localScale = Vector3.zero;
            }
        }
    }

}
