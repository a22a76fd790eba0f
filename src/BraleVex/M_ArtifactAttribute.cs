/*
 * Mythical artifact attribute with its group, base value, and upgrade step and cost.
 */
using System;

namespace BraleVex
{
	[Serializable]
	public class M_ArtifactAttribute : ArtifactAttribute
	{
		public int mythArtifactId;
		public float baseValue;
		public float upgradeValue;		
		public float upgradeCost;
	}
}
