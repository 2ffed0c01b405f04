/*
 * Contract for objects that switch areas through one parameterless call.
 */
namespace SA1 {
	public interface IAreaSwitcher {
		void SwitchArea ();
	}
}
