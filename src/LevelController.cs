using UnityEngine;

public class LevelController : MonoBehaviour
{
    public GameObject[] taskers;
    public Worker[] workers;
    public TempoIndicator tempoIndicator;
    public float bpm;

    public int perfectCount;
    public int goodCount;
    public int badCount;
    public int missCount;
    public int combo;
    public int maxCombo;
    public bool isFullCombo;
    public bool isCompleted;

    float startTime;
    int nextBeat;

    void Start()
    {
        foreach(GameObject tasker in taskers){
            tasker.GetComponent<TaskController>().parent = this;
        }
        tempoIndicator.secondPerBeat = 60 / bpm;
        tempoIndicator.isOn = true;
        startTime = Time.time;
    }

    void Update()
    {
        // Every beat reached since the last frame is handled, so a long frame skips none.
        // A room is four beats.
        while(Time.time - startTime >= nextBeat * 60 / bpm){
            int room = nextBeat / 4;
            int beat = nextBeat % 4;
            foreach(GameObject tasker in taskers){
                TaskController task = tasker.GetComponent<TaskController>();
                if(beat == 0 && task.startRoom == room){
                    tasker.SetActive(true);
                    foreach(Worker worker in workers){
                        if(worker.taskController == task){
                            worker.state = WorkerState.READY;
                        }
                    }
                }
                if(tasker.activeSelf){
                    task.EmitNote(room, beat);
                }
            }
            nextBeat++;
        }
        isCompleted = System.Array.TrueForAll(taskers, t => t.GetComponent<TaskController>().isCompleted);
        isFullCombo = isCompleted && missCount == 0;
    }

    /// <summary>
    /// Each judged note is counted here: a MISS ends the running combo, any other judgement adds one.
    /// </summary>
    public void CountCombo(Judge j){
        combo = j == Judge.MISS ? 0 : combo + 1;
        if(combo > maxCombo){
            maxCombo = combo;
        }
    }

    public float CurrentTotalAccuracy(){
        // Weighed as TaskController.CurrentAccuracy weighs a task.
        int total = perfectCount + goodCount + badCount + missCount;
        return (perfectCount + 0.6f * goodCount + 0.2f * badCount) / total;
    }
}
