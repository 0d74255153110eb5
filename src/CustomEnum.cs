/// <summary>
/// Enumerations naming the states of the UI flow, task dials and workers, plus the sets of task,
/// note, side and judgement values.
/// </summary>
public enum UIState { INIT, GAP, STARTED, ENDED}
public enum BarState { NEXT_TASK, WAITING_TASK, CURRENT_TASK, FINISHED_TASK}
public enum WorkerState { NOT_READY, READY, WORKING, FINISHED }

public enum Pattern
{
    NORMAL
}

public enum TaskState
{
    PREPARING,
    DOING,
    DONE
}

public enum NoteState
{
    NONE,
    SETUP,
    RUNNING,
    DIED,
}

public enum Side
{
    LEFT,
    UP,
    DOWN,
    RIGHT
}

public enum Judge
{
    NONE,
    GOOD,
    PERFECT,
    BAD,
    MISS,
}
