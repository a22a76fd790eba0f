using TMPro;
using UnityEngine.UI;

namespace BraleVex.UI
{
    // A button that shows a price and the icon of the currency it is paid in.
    public class BuyButtonTMP : ExtButton
    {
        /// <summary>
        /// Panels write the price here; the casino panel rewrites it whenever it revalidates the
        /// roll button.
        /// </summary>
        public TextMeshProUGUI txtPrice;
        public Image imgCurrencyIcon;

        // Free or closed offers show their price text without a currency icon.
        public void ActiveIcon(bool pActive)
        {
            imgCurrencyIcon.gameObject.SetActive(pActive);
        }
    }
}
