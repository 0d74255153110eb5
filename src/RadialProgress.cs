/*
 * A dial that, once isStarted is set, adds each frame's deltaTime and fills its bar over
 * timeInterval seconds, capped at full: with timeInterval 4, two seconds fill 0.5. A finished dial
 * becomes FINISHED_TASK each frame, and one in NEXT_TASK moves to WAITING_TASK on its first
 * running frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadialProgress : MonoBehaviour
{
    public Image CenterImage;
    public Image LoadingBar;
    public Text TextPercent;
    public float timeInterval;
    public float percent;
    public bool isStarted;
    public BarState _currentBarState;
    float elapsed;

    void Update()
    {
        if(!isStarted){
            return;
        }
        elapsed += Time.deltaTime;
        if(isTaskFinished()){
            _currentBarState = BarState.FINISHED_TASK;
        }
        else if(_currentBarState == BarState.NEXT_TASK){
            _currentBarState = BarState.WAITING_TASK;
        }
        LoadingBar.fillAmount = System.Math.Min(elapsed / timeInterval, 1f);
        // The percent shows only while the dial is current.
        TextPercent.text = _currentBarState == BarState.CURRENT_TASK ? percent.ToString("F0") + "%" : "";
    }

    public bool isTaskFinished(){
        return isStarted && elapsed >= timeInterval;
    }
}
