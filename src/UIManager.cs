/*
 * Drives a row of per-task dials and then the result screen through the UIState machine. After two
 * seconds it caches the level's LevelController and a TaskController per tasker, then spawns and
 * lays out one dial per task. Tasks are taken in order: a dial starts when its task's object turns
 * active and follows that task's accuracy. The next task takes over when the dial reports
 * finished. After the last task, and once the level is completed, it fills in the result screen,
 * shows it and disables itself.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public GameObject level;

    /// <summary>
    /// Cached in INIT; taskControllers[i] belongs to levelController.taskers[i], and the same index
    /// picks dial i and sprite i.
    /// </summary>
    private LevelController levelController;
    private TaskController[] taskControllers;
    public GameObject TaskUIOrigin;
    [HideInInspector]
    public GameObject[] TaskUI;
    [HideInInspector]
    public RadialProgress[] radialProgresses;
    public Sprite[] taskSprites;
    [HideInInspector]
    public int taskNumber;

    public bool isStarted;
    [HideInInspector]
    public int timeInterval;
    
    const int UIMIDDLEX = 960;
    const int ACTIVEWIDTH = 180;
    const int INACTIVEWIDTH = 150;

    public UIState _currentState;
    /// <summary>
    /// Index of the live dial: runs from 0 up to taskNumber once every task is done, then is set to
    /// -1 in ENDED.
    /// </summary>
    int currentTask;
    /// <summary>
    /// Seconds since Start; reset on entering ENDED so the three-second result delay counts from
    /// there.
    /// </summary>
    float currentTime;

    public GameObject resultScreen;

    void Start()
    {
        currentTime = 0;
        _currentState = UIState.INIT;
    }

    void Update()
    {
        currentTime += Time.deltaTime;
        switch (_currentState){
            case UIState.INIT:
                // Either two seconds pass or isStarted is already true; INIT then runs once, as it
                // moves straight to GAP.
                if(currentTime >= 2f){
                    isStarted = true;
                }
                if(isStarted){
                    levelController = level.GetComponent<LevelController>();
                    taskNumber = levelController.taskers.Length;
                    taskControllers = new TaskController[levelController.taskers.Length];
                    for(int i = 0; i < taskNumber; ++i){
                        taskControllers[i] = levelController.taskers[i].GetComponent<TaskController>();
                    }
                    initiateUI();
                    currentTask = 0;
                    _currentState = UIState.GAP;
                }
                break;
            case UIState.GAP:
                // Waits until the current task's object is active before starting its dial and
                // re-laying the row.
                if(taskControllers[currentTask].gameObject.activeSelf){
                    radialProgresses[currentTask].isStarted = true;
                    adjustPosition();
                    _currentState = UIState.STARTED;
                }
                break;
            case UIState.STARTED:
                // The dial is marked as current, and its percent follows the task's accuracy, only
                // once the task has counted at least one judgement; before that the accuracy is 0/0.
                if(taskControllers[currentTask].totalCount > 0){
                    radialProgresses[currentTask]._currentBarState = BarState.CURRENT_TASK;
                    radialProgresses[currentTask].percent = taskControllers[currentTask].CurrentAccuracy()*100;
                }
                // The dial decides when a task is over; past the last task the timer is reset for
                // the result delay.
                if(radialProgresses[currentTask].isTaskFinished()){
                    currentTask += 1;
                    adjustPosition();
                    if(currentTask >= taskNumber){
                        currentTime = 0;
                        _currentState = UIState.ENDED;
                    }
                    else{
                        _currentState = UIState.GAP;
                    }
                }
                break;
            case UIState.ENDED:
                currentTask = -1;
                adjustPosition();
                // Checked every frame until the level reports completion and three seconds have
                // passed since ENDED began.
                if(levelController.isCompleted && currentTime >= 3f){
                    ResultUIController resultUIController = resultScreen.GetComponent<ResultUIController>();
                    resultUIController.PerfectText.text = levelController.perfectCount.ToString();
                    resultUIController.GoodText.text = levelController.goodCount.ToString();
                    resultUIController.BadText.text = levelController.badCount.ToString();
                    resultUIController.MissText.text = levelController.missCount.ToString();
                    resultUIController.ComboText.text = levelController.maxCombo.ToString();
                    if(levelController.isFullCombo){
                        resultUIController.FullCombo.SetActive(true);
                    }
                    float percent = levelController.CurrentTotalAccuracy() * 100;
                    resultUIController.PercentText.text = percent.ToString("F2") + "%";
                    // Thresholds on the accuracy percent: 95 S, 90 A, 80 B, 70 C, 60 D, otherwise
                    // F; for example 92.5 gives A. Only F hides the next button.
                    if(percent >= 95){
                        resultUIController.Grade.sprite = resultUIController.GradeS;
                        resultUIController.nextButton.gameObject.SetActive(true);
                    }
                    else if(percent >= 90){
                        resultUIController.Grade.sprite = resultUIController.GradeA;
                        resultUIController.nextButton.gameObject.SetActive(true);

                    }
                    else if(percent >= 80){
                        resultUIController.Grade.sprite = resultUIController.GradeB;
                        resultUIController.nextButton.gameObject.SetActive(true);

                    }
                    else if(percent >= 70){
                        resultUIController.Grade.sprite = resultUIController.GradeC;
                        resultUIController.nextButton.gameObject.SetActive(true);

                    }
                    else if(percent >= 60){
                        resultUIController.Grade.sprite = resultUIController.GradeD;
                        resultUIController.nextButton.gameObject.SetActive(true);
                    }
                    else {
                        resultUIController.Grade.sprite = resultUIController.GradeF;
                        resultUIController.nextButton.gameObject.SetActive(false);

                    }
                    resultUIController.levelController = levelController;
                    resultScreen.SetActive(true);
                    // Disabling this object stops Update, so the result screen is filled only
                    // once.
                    this.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Spawns one dial per task under this transform with its task's sprite and a span of duration
    /// × 4 × 60/bpm seconds; with bpm 60 and duration 2 that is 8 seconds. taskSprites needs at
    /// least taskNumber entries.
    /// </summary>
    public void initiateUI(){
        TaskUI = new GameObject[taskNumber];
        radialProgresses = new RadialProgress[taskNumber];
        for(int i = 0; i < taskNumber; ++i){
            TaskUI[i] = Instantiate(TaskUIOrigin);
            TaskUI[i].transform.parent = transform;
            radialProgresses[i] = TaskUI[i].GetComponent<RadialProgress>();
            radialProgresses[i].timeInterval = taskControllers[i].duration * 4 * (60/levelController.bpm);
            radialProgresses[i].CenterImage.sprite = taskSprites[i];
        }
        adjustPosition();
    }

    /// <summary>
    /// Centres the row on x = 960: minX = 960 − 180·n/2, and dial i sits at minX + 180·i + 90. For
    /// n = 3, minX is 690 and the dials land at 780, 960 and 1140.
    /// </summary>
    public void adjustPosition(){
        int minX = UIMIDDLEX - ACTIVEWIDTH * taskNumber/2;
        for(int i = 0; i < taskNumber; ++i){
            TaskUI[i].transform.position = new Vector3(minX + ACTIVEWIDTH * i + 90, 0, 0);
        }
    }
    
}
