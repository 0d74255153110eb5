/*
 * Runs one scored task of a rhythm level. A caller emits notes one beat at a time through
 * EmitNote, which spawns note objects under NoteGroup from the ordered notes list. The score
 * counters and totalCount are raised outside this class, and Update reads them. When progress
 * reaches 1, Update adds the counts to the parent level, grades the accuracy, marks the task DONE
 * and plays the End animation. DisplayJudge shows one judgement marker at a time, which Update
 * removes after a second.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskController : MonoBehaviour{
    public int startRoom;
    public int duration;
    public List<Note> notes;
    public int perfectCount;
    public int goodCount;
    public int badCount;
    public int missCount;
    public int totalCount;
    public bool isCompleted;
    private GameObject currentJudge;
    private float currentJudgeTime;
    public int currentNote = 0;
    public GameObject notePrefab;
    public GameObject noteGroup;
    public LevelController parent;
    public GameObject target;
    /// <summary>
    /// Letter set once on completion from CurrentAccuracy: S, A, B, C, D or F.
    /// </summary>
    public char grade;

    public GameObject perfectJudge;
    public GameObject goodJudge;
    public GameObject badJudge;
    public GameObject missJudge;

    public TaskState state;

    // Start is called before the first frame update
    void Start(){
        // Start must run before EmitNote, since spawned notes are parented to this child.
        noteGroup = this.gameObject.transform.Find("NoteGroup").gameObject;
        state = TaskState.DOING;
    }

    // Update is called once per frame
    void Update(){
        switch(state){
            case TaskState.DOING:
                // This check only runs while DOING, and the state becomes DONE right after it, so
                // the counts are added to the parent once.
                if(CurrentProgress() == 1){
                    parent.perfectCount += perfectCount;
                    parent.goodCount += goodCount;
                    parent.badCount += badCount;
                    parent.missCount += missCount;
                    isCompleted = true;
                    float a = CurrentAccuracy();
                    if(a >= 0.95f){
                        // S and A show child 2 of target and B and C show child 1, each hiding
                        // child 0. D and F leave target unchanged.
                        target.transform.GetChild(2).gameObject.SetActive(true);
                        target.transform.GetChild(0).gameObject.SetActive(false);
                        grade = 'S';
                    }
                    else if(a >= 0.9f){
                        target.transform.GetChild(2).gameObject.SetActive(true);
                        target.transform.GetChild(0).gameObject.SetActive(false);
                        grade = 'A';
                    }
                    else if(a >= 0.8f){
                        target.transform.GetChild(1).gameObject.SetActive(true);
                        target.transform.GetChild(0).gameObject.SetActive(false);
                        grade = 'B';
                    }
                    else if(a >= 0.7f){
                        target.transform.GetChild(1).gameObject.SetActive(true);
                        target.transform.GetChild(0).gameObject.SetActive(false);
                        grade = 'C';
                    }
                    else if(a >= 0.6f){
                        grade = 'D';
                    }
                    else{
                        grade = 'F';
                    }
                    state = TaskState.DONE;
                    this.gameObject.GetComponent<Animator>().Play("End");
                }
                break;
        }
        // This runs every frame in any state, so a judgement marker lasts about one second after
        // DisplayJudge.
        if(Time.time - currentJudgeTime >= 1){
            GameObject.Destroy(currentJudge);
        }
    }

    /// <summary>
    /// This deactivates the object and does not destroy it.
    /// </summary>
    public void Destroy(){
        this.gameObject.SetActive(false);
    }

    public void AddNote(Note n){
        notes.Add(n);
    }

    public void SharpenLine(){
        this.transform.GetChild(3).transform.GetChild(0).GetComponent<Animator>().Play("Sharpen");
    }

    public void EmitNote(int r, int b){
        // Emits every note in a row from currentNote that matches room r and beat b, and stops at
        // the first one that does not. Notes must be stored in play order, or later matches are
        // skipped until the cursor reaches them.
        while(hasNext() && (notes[currentNote].room == r && notes[currentNote].beat == b)){
            float angle = 0f;
            // Each side sets a spawn offset, a rotation and a tag. For example, UP spawns at (-20,
            // 10, 0) turned 90 degrees with tag "UP".
            Vector3 displacement = new Vector3(0,0,0);
            string tagName = "LEFT";
            switch(notes[currentNote].side){
                case Side.LEFT:
                    angle = 180;
                    displacement.x = -20;
                    tagName = "LEFT";
                    break;
                case Side.UP:
                    angle = 90;
                    displacement.y = 10;
                    displacement.x = -20;
                    tagName = "UP";
                    break;
                case Side.DOWN:
                    angle = -90;
                    displacement.y = -10;
                    displacement.x = 20;
                    tagName = "DOWN";
                    break;
                case Side.RIGHT:
                    angle = 0;
                    displacement.x = 20;
                    tagName = "RIGHT";
                    break;
            }
            GameObject newNote = GameObject.Instantiate(notePrefab, displacement, Quaternion.Euler(0, 0, angle));
            newNote.GetComponent<Note>().side = notes[currentNote].side;
            newNote.GetComponent<Note>().pattern = notes[currentNote].pattern;
            newNote.transform.tag = tagName;
            newNote.GetComponent<Note>().parent = this;
            newNote.GetComponent<Note>().state = NoteState.SETUP;
            newNote.transform.parent = noteGroup.transform;
            currentNote++;
        }
    }

    public bool hasNext(){
        return currentNote < notes.Count;
    }

    public float CurrentProgress(){
        // This is integer division: with 10 notes it returns 0 until totalCount reaches 10, then
        // 1.
        return totalCount / notes.Count;
    }

    public float CurrentAccuracy(){
        // Perfect counts 1, good 0.6, bad 0.2 and miss 0. For example, 8 perfect and 2 good out of
        // 10 give (8 + 1.2) / 10 = 0.92, which is grade A.
        return (perfectCount + 0.6f * goodCount + 0.2f * badCount) / totalCount;
    }

    public void DisplayJudge(Judge j){
        // Removing the previous marker first keeps only one marker on screen, and resetting the
        // time restarts its one-second life.
        GameObject.Destroy(currentJudge);
        currentJudgeTime = Time.time;
        switch(j){
            case Judge.PERFECT:
                currentJudge = Instantiate(perfectJudge, Vector3.zero, Quaternion.identity);
                break;
            case Judge.GOOD:
                currentJudge = Instantiate(goodJudge, Vector3.zero, Quaternion.identity);
                break;
            case Judge.BAD:
                currentJudge = Instantiate(badJudge, Vector3.zero, Quaternion.identity);
                break;
            case Judge.MISS:
                currentJudge = Instantiate(missJudge, Vector3.zero, Quaternion.identity);
                break;
        }
        currentJudge.transform.parent = this.gameObject.transform;
    }
}
