/*
 * Shows short-lived currency change readouts in a fixed pool of CurrencyUpdateDisplay objects when
 * the regular currency HUD for that currency cannot show the change itself. Init subscribes
 * OnValueChanged to CurrencyChangeEvent and hides every pooled display, and OnDestroy
 * unsubscribes. Each change goes to one of two DisplayChange overloads. Each overload reuses the
 * active display already showing that currency, or else claims the first inactive one. GetDisplay
 * and MoveToCurrencyUpdateSlider use the same lookup and claim a display with a zero change when
 * none exists. MoveToCurrencyUpdateSlider then tweens a world object onto that display.
 */
using BraleVex;
using BraleVex.UI;
using ralderix;
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    public class CurrencyUpdateHUD : MonoBehaviour
    {
        [SerializeField]
        private CurrencyUpdateDisplay[] mCurrencyUpdateDisplays = null;

        /// <summary>
        /// Guards Init so a repeated call does not add the event listener a second time.
        /// </summary>
        private bool mInitialized;
        private UIControlHUD mUIControllerHUD => UIControlHUD.instance;

        public void Init()
        {
            if (mInitialized)
                return;

            RGame.addListener<CurrencyChangeEvent>(OnValueChanged);
            // Starts with every display hidden so all of them count as free slots for
            // DisplayChange.
            foreach(var display in mCurrencyUpdateDisplays)
            {
                display.SetActive(false);
            }

            mInitialized = true;
        }

        private void OnDestroy()
        {
            RGame.removeListener<CurrencyChangeEvent>(OnValueChanged);
        }

        public void DisableAutoDisplayUpdate()
        {
            foreach (var display in mCurrencyUpdateDisplays)
            {
                display.SetActive(false);
            }
        }

        private void OnValueChanged(BraleVex.CurrencyChangeEvent e)
        {
            // None and CAMPAGIN_PROGRESS changes are not shown here. GetDisplay and
            // MoveToCurrencyUpdateSlider skip the same two ids.
            if (e.currencyId == (int)CurrencyId.None || e.currencyId == (int) CurrencyId.CAMPAGIN_PROGRESS)
                return;

            var currencyId = e.currencyId;
            var curHUD = mUIControllerHUD.GetCurrencyHUD(currencyId);

            // The pooled readout is only a fallback. It appears when no currency HUD exists for
            // the id, when that HUD is inactive, or when the HUD controller's displayControls is
            // off. If the main HUD is active and controls are displayed, the event is ignored
            // here.
            if (curHUD == null || !curHUD.gameObject.activeSelf || !mUIControllerHUD.displayControls)
            {
                // The big-number value takes precedence, and additionalValue is used only when
                // additionalValueBig is null.
                if(e.additionalValueBig != null)
                {
                    DisplayChange(currencyId, e.additionalValueBig);
                }
                else
                {
                    DisplayChange(currencyId, (long)e.additionalValue);
                }
                
            }
        }

        /// <summary>
        /// Returns the display that received the change, or null when every display is active for
        /// other currencies. Example with three displays, one active for currency 2: a change for 2
        /// updates that display, and a change for 4 initializes the first inactive one. Once all
        /// three are active for 2, 4 and 5, a change for 6 returns null and is not shown.
        /// </summary>
        private CurrencyUpdateDisplay DisplayChange(int pCurrencyType, long pValue)
        {
            // update existed display
            for (int i = 0; i < mCurrencyUpdateDisplays.Length; i++)
            {
                if (mCurrencyUpdateDisplays[i].gameObject.activeSelf && mCurrencyUpdateDisplays[i].currencyType == pCurrencyType)
                {
                    mCurrencyUpdateDisplays[i].DisplayChange(pValue);
                    return mCurrencyUpdateDisplays[i];
                }
            }

            // create new
            for (int i = 0; i < mCurrencyUpdateDisplays.Length; i++)
            {
                if (!mCurrencyUpdateDisplays[i].gameObject.activeSelf)
                {
                    mCurrencyUpdateDisplays[i].Init(pCurrencyType);
                    mCurrencyUpdateDisplays[i].DisplayChange(pValue);
                    return mCurrencyUpdateDisplays[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same two-pass search as the long overload, but forwards the BigNumberAlpha
        /// value instead of a long.
        /// </summary>
        private CurrencyUpdateDisplay DisplayChange(int pCurrencyType, BigNumberAlpha pValueBig)
        {
            // update existed display
            for (int i = 0; i < mCurrencyUpdateDisplays.Length; i++)
            {
                if (mCurrencyUpdateDisplays[i].gameObject.activeSelf && mCurrencyUpdateDisplays[i].currencyType == pCurrencyType)
                {
                    mCurrencyUpdateDisplays[i].DisplayChange(pValueBig);
                    return mCurrencyUpdateDisplays[i];
                }
            }

            // create new
            for (int i = 0; i < mCurrencyUpdateDisplays.Length; i++)
            {
                if (!mCurrencyUpdateDisplays[i].gameObject.activeSelf)
                {
                    mCurrencyUpdateDisplays[i].Init(pCurrencyType);
                    mCurrencyUpdateDisplays[i].DisplayChange(pValueBig);
                    return mCurrencyUpdateDisplays[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the active display for the currency. If there is none, it claims a free display
        /// with a zero change, so callers get a target before any change has arrived. Returns null
        /// for the excluded ids or when the pool is full.
        /// </summary>
        public CurrencyUpdateDisplay GetDisplay(int pCurrencyType)
        {
            if (pCurrencyType == (int) CurrencyId.None || pCurrencyType == (int) CurrencyId.CAMPAGIN_PROGRESS)
                return null;

            // find existed display
            for (int i = 0; i < mCurrencyUpdateDisplays.Length; i++)
            {
                if (mCurrencyUpdateDisplays[i].gameObject.activeSelf && mCurrencyUpdateDisplays[i].currencyType == pCurrencyType)
                {
                    return mCurrencyUpdateDisplays[i];
                }
            }

            return DisplayChange(pCurrencyType, 0);
        }

        /// <summary>
        /// Moves pWorldObj from its current position onto the display for the currency. pOnFinished
        /// is raised when the tween completes, and also on an excluded id, when no display is free,
        /// or when an exception is caught, so the caller is not left waiting.
        /// </summary>
        public void MoveToCurrencyUpdateSlider(int pCurrencyType,  Transform pWorldObj, System.Action pOnFinished)
        {
            try
            {
                if (pCurrencyType == (int)CurrencyId.None || pCurrencyType == (int)CurrencyId.CAMPAGIN_PROGRESS)
                {
                    pOnFinished.Raise();
                    return;
                }
                CurrencyUpdateDisplay display = null;
                // find existed display
                for (int i = 0; i < mCurrencyUpdateDisplays.Length; i++)
                {
                    if (mCurrencyUpdateDisplays[i].gameObject.activeSelf && mCurrencyUpdateDisplays[i].currencyType == pCurrencyType)
                    {
                        display = mCurrencyUpdateDisplays[i];
                        break;
                    }
                }

                if (display == null)
                    display = DisplayChange(pCurrencyType, 0);
                if (display != null)
                {
                    var miniHudRect = display.GetComponent<RectTransform>();
                    var startPosition = pWorldObj.transform.position;
                    var targetPos = UICamera.instance.GetCorrespondedPositionInNonUICamera(miniHudRect);
                    // Duration scales inversely with game speed: 0.25 s at speed 1 and 0.125 s at
                    // speed 2. The tween drives a 0..1 lerp factor between the start and target
                    // positions.
                    LeanTween.value(this.gameObject, 0, 1, 0.25f / GameProperties.getInstance().getGameSpeed())
                        .setOnUpdate((float lerp) =>
                        {
                            try
                            {
                                // The target is recomputed every frame so the object still lands
                                // on the display if the display's mapped position changes during
                                // the flight.
                                targetPos = UICamera.instance.GetCorrespondedPositionInNonUICamera(miniHudRect);
                                var pos = Vector3.Lerp(startPosition, targetPos, lerp);
                                pWorldObj.transform.position = pos;
                            }
                            catch (System.Exception ex)
                            {
                                Debug.LogError(ex.ToString());
                                // Cancels every LeanTween on this HUD's GameObject, not only this
                                // flight, so updates stop and onComplete does not also raise
                                // pOnFinished.
                                LeanTween.cancel(this.gameObject);
                                pOnFinished.Raise();
                            }
                        })
                        .setOnComplete(() =>
                        {
                            pOnFinished.Raise();
                        });
                }
                else
                {
                    pOnFinished.Raise();
                }
            }
            catch(System.Exception ex)
            {
                Debug.LogError(ex.ToString());
                pOnFinished.Raise();
            }
        }
    }
}
