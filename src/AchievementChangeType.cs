/// <summary>
/// Names are saved with queued achievement values, so they must not change.
/// </summary>
public enum AchievementChangeType
{
    Set,
    Add,
    Complete,
    Reveal,
    Unlock
}
