/*
 * Per-prefab table of offsets and scales for effects placed on characters. getPosition picks the
 * list for the target's hero type (0, 1 or 2) and returns the first entry whose heroId matches the
 * target's hero id. Any other type, or no match, gives null, which makes InGameFx centre the fx on
 * the target instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
	[System.Serializable]
	public class FxPosition
	{
		public int heroId;

		public Vector2 position;

		/// <summary>
		/// Defaults to (1, 1), so an entry without a scale keeps the prefab's size, flipped only by
		/// facing.
		/// </summary>
		public Vector2 scale = Vector2.one;
	}

	public class InGameFxPosition : MonoBehaviour
	{
		public List<FxPosition> heroesPosition;

		public List<FxPosition> kingsPosition;

		public List<FxPosition> enemiesPosition;

		public FxPosition getPosition(GameCharacterController pTarget)
		{
			List<FxPosition> lListPosition = null;
			var lHeroData = pTarget.getData().getHeroData();

			switch (lHeroData.getHeroType())
			{
				case 0:
					{
						lListPosition = heroesPosition;
						break;
					}
				case 1:
					{
						lListPosition = kingsPosition;
						break;
					}
				case 2:
					{
						lListPosition = enemiesPosition;
						break;
					}
			}

			FxPosition lPosition = null;
			if (lListPosition != null)
			{
				int lCount = lListPosition.Count;
				if (lCount > 0)
				{
                    int lHeroId = lHeroData.getId();

					FxPosition lTemp = lListPosition.Find(s => s.heroId == lHeroId);
					if (lTemp != null)
					{
						lPosition = lTemp;
					}
				}
			}

			return lPosition;
		}
	}
}
