/*
 * Hooks a pointer-down listener onto the tap panel and forwards taps to a tap mechanic prefab
 * chosen by the equipped king id. Taps have no effect until init has run; calling init again
 * rebuilds the mechanic only when the equipped id has changed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BraleVex
{
    public class TapController : MonoBehaviour
    {
        public EventTrigger tapPanel;

        public Transform tapObject;

        public TapMechanicController[] tapMechanics;

        private int mCurrentKingId = -1;
        private TapMechanicController mTapMechanicController;

        private bool mInit = false;

        public void init(GameManager pGameManager)
        {
            // The listener is added only once, so repeated init calls do not make one tap fire
            // several times.
            if (!mInit)
            {
                mInit = true;
                var entry = new EventTrigger.Entry();
                entry.eventID = EventTriggerType.PointerDown;
                entry.callback.AddListener(new UnityEngine.Events.UnityAction<BaseEventData>(onPointerDown));
                tapPanel.triggers.Add(entry);
            }

            var equippedKingId = GameData.getInstance().CurrentGameMode().getEquippedKingId();
            // An id past the end of tapMechanics falls back to the first prefab; for example, id 5
            // with three prefabs uses index 0.
            if(equippedKingId >= tapMechanics.Length)
            {
                equippedKingId = 0;
            }

            if (mCurrentKingId != equippedKingId)
            {
                mCurrentKingId = equippedKingId;

                // Clears whatever is under tapObject, destroys the old controller's object, then
                // creates the new mechanic under this transform.
                foreach (Transform child in tapObject)
                {
                    Destroy(child.gameObject);
                }
                if (mTapMechanicController)
                {
                    Destroy(mTapMechanicController.gameObject);
                }
                mTapMechanicController = ralderix.UIHelper.instantiate(tapMechanics[equippedKingId], transform);
                mTapMechanicController.init(pGameManager);
            }
        }

        public void onPointerDown(BaseEventData pData)
        {
            if (mTapMechanicController)
            {
                mTapMechanicController.onPointerDown(pData);
            }
        }

        public void resetTap()
        {
            if (mTapMechanicController)
            {
                mTapMechanicController.resetTap();
            }
        }

    }
}
