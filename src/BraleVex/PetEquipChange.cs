/*
 * Game event pairing a hero with a pet id, both stored as given in public fields.
 */
using ralderix;

namespace BraleVex { 
    public class PetEquipChange: GameEvent
    {
        public int petId;
        public IHeroData hero;

        public PetEquipChange(IHeroData pHero, int pPetId)
        {
            hero = pHero;
            petId = pPetId;
        }
    }
}
