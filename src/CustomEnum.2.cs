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

/// <summary>
/// Values are not in quality order; PERFECT comes after GOOD.
/// </summary>
public enum Judge
{
    NONE,
    GOOD,
    PERFECT,
    BAD,
    MISS,
}
