/// <summary>
/// Names three end-point states: stopped, moving and arrived.
/// </summary>
public enum EndPStatus
{
    Stop,
    Move,
    Arrived
}
