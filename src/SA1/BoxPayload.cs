/*
 * Lists the fifteen payloads a box can hold; Coin is value zero, the default.
 */
namespace SA1 {
	public enum BoxPayload {
		Coin,
		RoundGoomba,
		Goombas,
		CoinMany,
		Star,
		RedMushroom,
		BombRoundGoomba,
		ShellGoomba,
		Bow,
		PurpleMushroom,
		Starman,
		FireFlower,
		SpikeGoomba,
		Grabby,
		OnePurpleMushroom
	}
}
