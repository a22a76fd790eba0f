/*
 * Integer codes for character states as read from getCharacterState. AttackController branches on
 * ATTACK, IDLE and MOVE.
 */
namespace BraleVex 
{
public class CHARACTER_STATE
{
	public const int IDLE = 0;
	public const int MOVE = 1;
	public const int ATTACK = 2;
	public const int DIE = 3;
    public const int BLOCK = 4;
    public const int STORE = 5;
    public const int SKILL = 6;
    public const int RETREAT = 7;
    public const int WIN = 8;
}	
}
