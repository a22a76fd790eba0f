/*
 * Waits for combat to bring an enemy near the allied tower, then shows a centred message. The
 * coroutine enters battle if needed and turns on the block layer. It polls every 0.25 seconds
 * first for the tower, then for an enemy within 10 units on x. The message is awaited before the
 * block layer is turned off and the tutorial is finished.
 */
using System.Collections;
using TMPro;
using Firebase.Analytics;
using System.Collections.Generic;
using BraleVex.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
#region sdk

#endregion


namespace BraleVex
{
    public class TutorialTap : TutorialController
    {
        public TutorialTap(int pId) : base(pId)
        {
        }

        public override IEnumerator IEShow()
        {
            // One-second delay before any check.
            yield return new WaitForSeconds(1);
            while (MainPanel.InHome)
            {
                yield return TutManager.StartCoroutine(IEToBattle());
            }

            TutManager.blockLayer.enabled = true;
            GameCharacterController leader = null;
            // Polls until getMyTower returns a tower; the 0.25 second wait follows even the
            // successful call.
            while (leader == null)
            {
                leader = GameManager.instance.getMyTower(GameCharacterType.ALLIES);
                yield return new WaitForSeconds(0.25f);
            }
           
            // The list is read once and rescanned on each 0.25 second pass; only the x gap counts,
            // so with the leader at x 3 and an enemy at 12.5 the gap of 9.5 passes, while 13 would
            // not.
            var allEnemies = GameManager.instance.getAliveEnemies();
            var foundEnemyInDistance = false;
            while (!foundEnemyInDistance)
            {
                for (int i = 0; i < allEnemies.Count; i++)
                {
                    var enemy = allEnemies[i];
                    if (Mathf.Abs(leader.transform.position.x - enemy.transform.position.x) < 10)
                    {
                        foundEnemyInDistance = true;
                    }
                }

                yield return new WaitForSeconds(0.25f);
            }

            MainPanel.instance.PopAllPanel();
            var text = Localization.Get(239);
            yield return TutManager.StartCoroutine(TutManager.IEShowMessage(text, null, Alignment.Center, true));
            // The block layer stays on from the polling through the awaited message.
            TutManager.blockLayer.enabled = false;
            TutManager.StopFocusing();
            TutManager.HideMessage();
            TutFlowsGroup.Finish(id);
        }

    }
}
