/// <summary>
/// UIManager moves through these states in order, and GAP and STARTED alternate once per task.
/// </summary>
public enum UIState { INIT, GAP, STARTED, ENDED}
public enum BarState { NEXT_TASK, WAITING_TASK, CURRENT_TASK, FINISHED_TASK}
public enum WorkerState { NOT_READY, READY, WORKING, FINISHED }
