/*
 * Enum of two states, Normal and InShell, used as a state value.
 */
namespace SA1
{
	public enum BigGoombaState
	{
		Normal,
		InShell
	} // BigGoombaState
}
