/// <summary>
/// Senses which way a dragged plane moves.
/// </summary>
public class MovementSensor
{
    public enum MoveTrack
    {
        Other,
        RightUp,
        RightDown,
        LeftUp,
        LeftDown
    }
}
