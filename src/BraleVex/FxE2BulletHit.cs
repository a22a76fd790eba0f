/*
 * Adds nothing to FxA1BulletHit; its own type only gives it a separate pool key in
 * InGameFxManager.
 */
using ralderix;
using UnityEngine;

namespace BraleVex
{
	public class FxE2BulletHit : FxA1BulletHit
	{
	}
}
