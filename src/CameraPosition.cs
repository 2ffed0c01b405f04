/// <summary>
/// Three camera placements, which SetFollowPosition chooses from its text argument.
/// </summary>
public enum CameraPosition
{
	Centered,
	Left,
	Right
} // CameraPosition
