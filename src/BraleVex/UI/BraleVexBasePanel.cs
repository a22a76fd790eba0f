/*
 * Base for popup panels: it hooks the show and hide steps of PanelController. When enableSFX is
 * set it plays open and close sounds, and when useOnce is set it destroys the panel's GameObject
 * once hiding has finished.
 */
using UnityEngine;
using Utilities.Common;
using Utilities.Pattern.UI;

namespace BraleVex.UI
{
    public class BraleVexBasePanel : PanelController
    {
        public bool useOnce;
        public bool enableSFX;

        protected override void BeforeShowing()
        {
            base.BeforeShowing();
            if (enableSFX)
            {
                SoundManager.instance.PlaySFX(SfxName.POPUP_OPEN);
            }
        }

        protected override void BeforeHiding()
        {
            base.BeforeHiding();
            if (enableSFX)
            {
                SoundManager.instance.PlaySFX(SfxName.POPUP_CLOSE);
            }
        }

        protected override void AfterHiding()
        {
            base.AfterHiding();
            if (useOnce)
            {
                // The destroy runs 0.1 seconds after AfterHiding rather than at once.
                Destroy(gameObject, 0.1f);
            }
        }

        public bool IsActiveAndEnabled()
        {
            return !gameObject.IsPrefab() && isActiveAndEnabled;
        }
    }
}
