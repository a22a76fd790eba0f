/*
 * Icon fx that ignores the requested id and always shows the damage buff animation.
 */
namespace BraleVex { 
	public class FxPowerUpBuffDmg : FxIconBuff
	{
        public override FxIconBuff showFx(int pFxId)
        {
            return base.showFx(FxIconBuff.BUFF_DMG);
        }
    }
}
