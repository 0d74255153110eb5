/*
 * Moves a crew of four child figures through WorkerState. Start takes the first four children as
 * workers and sets their start x values to 4.5, 3, 1.5 and 0. In READY they walk to stopPositions
 * and switch to working. When the linked task's progress reaches 1 they turn happy, and in
 * FINISHED they now and then float upward.
 */
using UnityEngine;

public class Worker : MonoBehaviour
{
    public GameObject[] workers;
    float t;
    bool isWalk = true;

    /// <summary>
    /// Overwritten in Start; stopPositions is not set here and needs four entries, one per child.
    /// </summary>
    public float[] startPosition;
    public float[] stopPositions;
    public WorkerState state;

    public TaskController taskController;

    public bool isFadedIn;
    // Start is called before the first frame update
    void Start()
    {
        workers = new GameObject[4];
        startPosition = new float[4];
        for(int i = 0; i<4; ++i){
            workers[i] = transform.GetChild(i).gameObject;
        }

        startPosition[0] = 4.5f;
        startPosition[1] = 3f;
        startPosition[2] = 1.5f;
        startPosition[3] = 0f;

    }

    // Update is called once per frame
    void Update()
    {
        switch (state){
            //start 전 상태
            case WorkerState.NOT_READY:
                // This class never leaves NOT_READY on its own; state is public.
                break;
            //walk로 trigger 하기
            case WorkerState.READY:
                if (isWalk)
                {
                    // t advances once a frame, so the walk takes 3 seconds.
                    t += (Time.deltaTime / 3f);
                    for(int i = 0; i < 4; ++i) {
                        workers[i].GetComponent<Animator>().SetBool("isWalk", true);
                        workers[i].transform.localPosition = Vector3.Lerp(new Vector3(startPosition[i], 0, 0.5f), new Vector3(stopPositions[i], 0, 0.5f), t);
                    }
                    // Lerp clamps t at 1, so worker 0 lands exactly on its stop; isWalk then stays
                    // false, so the walk is not replayed.
                    if (workers[0].transform.localPosition == new Vector3(stopPositions[0], 0, 0.5f)) {
                        for(int i = 0; i < 4; ++i){
                            workers[i].GetComponent<Animator>().SetBool("isWalk", false);
                            workers[i].GetComponent<Animator>().SetBool("isWork", true);
                        }
                        workers[0].transform.rotation = Quaternion.Euler(0, 180, 0);
                        workers[1].transform.rotation = Quaternion.Euler(0, 180, 0);
                        state = WorkerState.WORKING;
                        isWalk = false;
                    }
                }
                break;
            //1. task 내 진행도가 1일 때
            //그 때 finished trigger 보내기
            case WorkerState.WORKING:
                if (taskController.CurrentProgress() == 1){
                    for(int i = 0; i < 4; ++i) {
                        workers[i].GetComponent<Animator>().SetBool("isWork", false);
                        workers[i].GetComponent<Animator>().SetBool("isHappy", true);
                    }
                    state = WorkerState.FINISHED;
                }
                break;
            case WorkerState.FINISHED:
                // Next(0, 80) yields 0 to 79, so each frame has a 4-in-80 (5%) chance; the drawn
                // value picks the worker, e.g. 2 moves worker 2 up at 5 units per second for that
                // frame.
                int rand = new System.Random().Next(0, 80);
                if (rand <= 3) {
                    workers[rand].transform.Translate(Vector3.up * 5f * Time.deltaTime);
                }
                break;
        }

    }
}
