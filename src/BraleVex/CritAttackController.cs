/*
 * Decides whether an attack is critical by rolling the chance held in the character data.
 */
using UnityEngine;

namespace BraleVex
{
	public class CritAttackController: MonoBehaviour
	{
		private CharacterData mCharacterData;

		public CritAttackController setCharacterData(CharacterData pCharacterData)
		{
			mCharacterData = pCharacterData;
			return this;
		}

		public bool onAttack(GameCharacterController pCharacter)
		{
			// The character argument is not used. setCharacterData must run first, or this throws
			// NullReferenceException.
			return mCharacterData.rollCritChance ();
		}
	}
}
