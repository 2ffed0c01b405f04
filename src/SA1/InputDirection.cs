/*
 * Assembly-internal directions, numbered zero to three from UP to RIGHT.
 */
namespace SA1 {
		enum InputDirection {
			UP,
			DOWN,
			LEFT,
			RIGHT
		}
	}
