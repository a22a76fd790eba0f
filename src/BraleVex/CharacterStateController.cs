/*
 * Keeps a character's integer state and calls one registered handler when it changes; every query
 * reads it through getCurrentState.
 */
using UnityEngine;

namespace BraleVex
{
	public class CharacterStateController: MonoBehaviour
	{
		public delegate void CharacterStateChangeDelegate(int pState);

		private CharacterStateChangeDelegate mStateChange;
		private int mCurrentState;

		public int getCurrentState()
		{
			return mCurrentState;
		}

		public void setCurrentState(int pState)
		{
			// Assigning the current value does nothing, so the handler fires only on a real
			// change.
			if (mCurrentState != pState) {
				mCurrentState = pState;
				if (mStateChange != null) {
					mStateChange (mCurrentState);
				}
			}
		}

		public bool isDead()
		{
			return isState (3);
		}

		public bool isAlive()
		{
			return (!isState (3) && !isState (5));
		}

		public bool isState(int pState)
		{
			return (getCurrentState () == pState);
		}

		public bool notState(int pState)
		{
			return !isState (pState);
		}

		public void addStateChangeHandler(CharacterStateChangeDelegate pHandler)
		{
			// Earlier handlers are removed first, so at most one stays registered.
			if (mStateChange != null) {
				foreach (var one in mStateChange.GetInvocationList()) {
					mStateChange -= (CharacterStateChangeDelegate)one;
				}
			}
			mStateChange += pHandler;
		}
	}
}
