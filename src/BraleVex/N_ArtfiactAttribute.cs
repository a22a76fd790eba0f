/*
 * Normal artifact attribute with its value cap, quality cost and icon group.
 */
using System;

namespace BraleVex
{
	[Serializable]
	public class N_ArtfiactAttribute : ArtifactAttribute
	{
		public float maximumValue;
		public int cost;
		public float requireQP;
		public int group;
	}
}
