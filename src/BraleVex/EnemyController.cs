/*
 * Gives enemies their own animation config after each reset and raises an event with their data id
 * when killed.
 */
using UnityEngine;
using ralderix;

namespace BraleVex
{
	public class EnemyController : GameCharacterController
	{
		protected override GameCharacterController resetCharacter()
		{
			GameCharacterController wChar = base.resetCharacter ();

			getAnimationController().setAnimCfg(AnimCfg.ENEMY_CONFIG);

			return wChar;
		}

		protected override void onKilled (GameCharacterController pKiller)
		{
			// base.onKilled is not called.
			RGame.raiseEvent (new EnemyKilledEvent (getData ().getId ()));
		}
	}
}
