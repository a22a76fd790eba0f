/*
 * The base for the level-up, rank-up, rarity and unlock events; it holds the IHeroData passed in.
 */
using ralderix;

namespace BraleVex
{
    public class CharacterEvent : GameEvent
    {
        public IHeroData hero;

        public CharacterEvent(IHeroData pHero)
        {
            hero = pHero;
        }
    }
}
