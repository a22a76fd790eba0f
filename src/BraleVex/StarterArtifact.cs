/*
 * Starter attribute id, with flags choosing which early rolls offer it.
 */
using System;

namespace BraleVex
{
	[Serializable]
	public class StarterArtifact
	{
		public int attId;
		public bool firstRoll, secondRoll, firstReroll;
		
	}
}
