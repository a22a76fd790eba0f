/*
 * Draws one pet attribute row: the description with its required level, plus a locked look while
 * the attribute is not yet unlocked (unavailable text colour, lock image, grey frame material).
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BraleVex.UI
{
    public class PetProperty : MonoBehaviour
    {
        [SerializeField]
        private Image mImgFrame = null;
        [SerializeField]
        private Image mImgLocked = null;
        [SerializeField]
        private TextMeshProUGUI mTxtInfo = null;

        public void Show(string pInfo, bool pUnlocked, int pRequiredLevel)
        {
            // Info "X" with level 3 reads "X (Lv.3)".
            mTxtInfo.text = string.Format("{0} (Lv.{1})", pInfo, pRequiredLevel);
            if (!pUnlocked)
            {
                mTxtInfo.color = GeneralSetting.instance.unavailableTextColor;
            }
            else
            {
                mTxtInfo.color = GeneralSetting.instance.availableTextColor;
            }
            mImgLocked.gameObject.SetActive(!pUnlocked);
            mImgFrame.material = pUnlocked ? null : GeneralSetting.instance.greyMat;
        }
    }
}
