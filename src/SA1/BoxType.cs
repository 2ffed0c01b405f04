/*
 * Box kinds numbered from one, so default(BoxType) zero matches no member.
 */
namespace SA1 {
	public enum BoxType {
		Normal=1,
		CantTouch=2,
		Invisibox=3,
		Empty=4,
		Bricked=5,
		EmptyBreakable=6
	}
}
