/*
 * Two brick kinds; staticBrick is zero, the default for unset fields.
 */
namespace SA1 {
	public enum BrickType {
		staticBrick,
		dynamicBrick
	}
}
