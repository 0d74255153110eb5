/*
 * Moves one note, over one beat, from its position at its first update to NoteGroup's origin, and
 * judges it by how far from that moment the key named by its GameObject's tag, in lower case, is
 * pressed. A judgement goes to its TaskController (counts, DisplayJudge and, unless a MISS,
 * SharpenLine) and to the LevelController's combo, after which the note marks itself DIED and is
 * destroyed.
 */
using UnityEngine;

public class Note : MonoBehaviour
{
    public int room;
    public int beat;
    public Side side;
    public Pattern pattern;
    public TaskController parent;
    public NoteState state;

    float appearTime;
    Vector3 appearPosition;

    void Update()
    {
        switch(state){
            case NoteState.SETUP:
                appearTime = Time.time;
                appearPosition = transform.localPosition;
                state = NoteState.RUNNING;
                break;
            case NoteState.RUNNING:
                // The note reaches NoteGroup's origin, and is due, one beat after it appeared.
                float secondPerBeat = 60 / parent.parent.bpm;
                float beats = (Time.time - appearTime) / secondPerBeat;
                transform.localPosition = Vector3.Lerp(appearPosition, Vector3.zero, beats);
                // Distance from the due moment in beats: at 120 bpm a press 0.56 s after appearing
                // gives beats 1.12 and offset 0.12, a PERFECT.
                float offset = System.Math.Abs(beats - 1);
                if(beats - 1 > 0.5f){
                    Judged(Judge.MISS);
                }
                else if(Input.GetKeyDown(transform.tag.ToLower())){
                    // A press more than half a beat early does nothing.
                    if(offset <= 0.125f){
                        Judged(Judge.PERFECT);
                    }
                    else if(offset <= 0.25f){
                        Judged(Judge.GOOD);
                    }
                    else if(offset <= 0.5f){
                        Judged(Judge.BAD);
                    }
                }
                break;
        }
    }

    void Judged(Judge j){
        switch(j){
            case Judge.PERFECT:
                parent.perfectCount++;
                break;
            case Judge.GOOD:
                parent.goodCount++;
                break;
            case Judge.BAD:
                parent.badCount++;
                break;
            case Judge.MISS:
                parent.missCount++;
                break;
        }
        parent.totalCount++;
        parent.DisplayJudge(j);
        if(j != Judge.MISS){
            parent.SharpenLine();
        }
        parent.parent.CountCombo(j);
        // DIED has no case in Update's switch, so the note is never judged twice.
        state = NoteState.DIED;
        Destroy(gameObject);
    }
}
