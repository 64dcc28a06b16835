/// <summary>
/// Pawn categories valued from PAWN_MISC at 0 up to PAWN_PLAYER at 40.
/// </summary>
public enum PawnType
{
	PAWN_MISC,
	PAWN_MONSTER_WALL = 5,
	PAWN_MONSTER = 10,
	PAWN_ELITE = 20,
	PAWN_BOSS = 30,
	PAWN_MINIBOSS = 35,
	PAWN_PLAYER = 40
}
