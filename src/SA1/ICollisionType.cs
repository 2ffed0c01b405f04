/*
 * Lets an implementer report which CollisionType bit mask it has.
 */
namespace SA1 {
	public interface ICollisionType {
		CollisionType CollisionType();
	}
}
