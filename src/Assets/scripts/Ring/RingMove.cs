/// <summary>
/// A player's move: turn one ring by one slot, or flip three columns between the rings.
/// </summary>
public enum RingMove
{
	NONE,
	TURN_CLOCKWISE_EXT,
	TURN_ANTICLOCKWISE_EXT,
	TURN_CLOCKWISE_INT,
	TURN_ANTICLOCKWISE_INT,
	FLIP_UP,
	FLIP_RIGHT,
	FLIP_DOWN,
	FLIP_LEFT
}
