/*
 * Two shell states, with OutOfShell as the zero default value.
 */
namespace SA1 {
	public enum SheelGoombaState {
		OutOfShell,
		InShell
	}
}
