/*
 * Collision kinds as bit masks; Player and Enemy share bit one.
 */
namespace SA1 {
	public enum CollisionType {
		Player=1<<2|1<<1|1<<0,//7
		Enemy=1<<3|1<<1,//10
		Bow=1<<4|1<<0,//17
		Grabby=1<<4|1<<1//18
	}
}
