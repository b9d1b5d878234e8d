/// <summary>
/// How a move compares with the best one- and two-step moves (RingDelayGratification); combinable.
/// </summary>
[System.Flags]
public enum OptimalLabel
{
    /// <summary>
    /// NON_OPTIMAL is a bit of its own rather than 0, so it is tested with &amp; like the other
    /// flags.
    /// </summary>
    NON_OPTIMAL = 1,
    ONE_STEP_OPTIMAL = 2,
    TWO_STEP_OPTIMAL = 4
}
