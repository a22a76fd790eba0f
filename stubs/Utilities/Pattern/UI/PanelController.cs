// Stand-in for Utilities.Pattern.UI.PanelController (the maker's general Unity utility library): a UI panel
// that keeps a stack of child panels. Pushing a child sets its object active, calls its BeforeShowing, tells
// this panel OnAnyChildShow, runs the child's IE_ShowFX as a coroutine, then its AfterShowing. Popping a child
// pops its own children, calls its BeforeHiding, runs IE_HideFX, sets its object inactive, then calls its
// AfterHiding and onDidHide and tells this panel OnAnyChildHide. Back closes the top-most child (the panel
// itself when it has none) unless a lock holds it; the Pop methods ignore locks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

// The panels of the game override and call the internal members (Init, PopAllPanel).
[assembly: InternalsVisibleTo("BraleVex")]

namespace Utilities.Pattern.UI
{
    public class PanelController : MonoBehaviour
    {
        private const float DARK_LAYER_ALPHA = 0.6f;

        public List<PanelController> panelStack = new List<PanelController>();
        public Canvas canvas;
        public CanvasGroup canvasGroup;
        public Button btnBack;
        // Where the panel sorts among its parent's children (the parent decides what it means).
        public int panelOrder;
        // A locked panel is not closed by Back.
        public bool isLock;
        public Action onDidHide;

        private PanelController mParentPanel;
        private bool mSetUp;
        private bool mHiding;
        private bool mEndingHide;
        private bool mCovered;
        private Coroutine mFX;
        private string mCanvasLayer = "Default";
        private int mCanvasOrder;

        public PanelController topPanel
        {
            get { return panelStack.Count > 0 ? panelStack[panelStack.Count - 1] : null; }
        }

        public int stackCount
        {
            get { return panelStack.Count; }
        }

        // The sorting layer and order of the panel's canvas (kept on the panel when it has none).
        public string canvasLayer
        {
            get { return canvas != null ? canvas.sortingLayerName : mCanvasLayer; }
            set
            {
                mCanvasLayer = value;
                if (canvas != null)
                {
                    canvas.sortingLayerName = value;
                }
            }
        }

        public int canvasOrder
        {
            get { return canvas != null ? canvas.sortingOrder : mCanvasOrder; }
            set
            {
                mCanvasOrder = value;
                if (canvas != null)
                {
                    canvas.sortingOrder = value;
                }
            }
        }

        #region Overridable steps
        protected virtual void Awake()
        {
            SetUp();
        }

        internal virtual void Init()
        {
            SetUp();
        }

        // Switched off by something else while hiding (before the hide FX ended): the hide is finished.
        protected virtual void OnDisable()
        {
            if (mHiding && !mEndingHide)
            {
                FinishHiding();
            }
        }

        // No input reaches the panel while it shows or hides.
        protected virtual void BeforeShowing()
        {
            SetInteractable(false);
        }

        protected virtual void AfterShowing()
        {
            SetInteractable(true);
        }

        protected virtual void BeforeHiding()
        {
            SetInteractable(false);
        }

        protected virtual void AfterHiding()
        {
            SetInteractable(true);
        }

        protected virtual void OnAnyChildShow()
        {
        }

        protected virtual void OnAnyChildHide()
        {
        }

        protected virtual IEnumerator IE_ShowFX()
        {
            yield break;
        }

        protected virtual IEnumerator IE_HideFX()
        {
            yield break;
        }

        internal virtual void PopAllPanel()
        {
            PopAll(false);
        }
        #endregion

        #region Stack
        public bool IsLock()
        {
            return isLock || (topPanel != null && topPanel.IsLock());
        }

        // pHideTopPanel: the panel on top until now is switched off under the new one (and back on when it
        // pops); pInstant: no show FX; pKeepSortingOrder: the new panel keeps its canvas layer and order
        // (otherwise it is put one above the panel on top, or above this one).
        public void PushPanel(PanelController pPanel, bool pHideTopPanel = false, bool pInstant = false, bool pKeepSortingOrder = false)
        {
            if (pPanel == null || pPanel == topPanel)
            {
                return;
            }
            if (pPanel.mParentPanel != null)
            {
                pPanel.mParentPanel.panelStack.Remove(pPanel);
            }
            PanelController tTop = topPanel;
            if (!pKeepSortingOrder)
            {
                pPanel.canvasLayer = canvasLayer;
                pPanel.canvasOrder = (tTop != null ? tTop.canvasOrder : canvasOrder) + 1;
            }
            if (pHideTopPanel && tTop != null)
            {
                tTop.mCovered = true;
                tTop.gameObject.SetActive(false);
            }
            panelStack.Add(pPanel);
            pPanel.Show(this, pInstant);
        }

        // Pushes the panel and draws it over its siblings (last in its parent transform).
        public void PushPanelToTop(PanelController pPanel)
        {
            pPanel.transform.SetAsLastSibling();
            PushPanel(pPanel);
        }

        public void PopPanel(bool pInstant = false)
        {
            if (topPanel != null)
            {
                Pop(topPanel, pInstant);
            }
        }

        public void PopTillOneLeft()
        {
            for (int i = panelStack.Count; i > 1 && panelStack.Count > 1; i--)
            {
                PopPanel();
            }
        }

        // Pops the panels above pPanel, then pPanel.
        public void PopTillNoPanel(PanelController pPanel)
        {
            for (int i = panelStack.Count; i > 0 && panelStack.Contains(pPanel); i--)
            {
                PopPanel();
            }
        }

        // Closes this panel's children, then the panel itself, unless a lock holds them.
        public void PopChildrenThenParent()
        {
            if (IsLock())
            {
                return;
            }
            PopAll(false);
            if (mParentPanel != null && mParentPanel.panelStack.Contains(this))
            {
                mParentPanel.Pop(this, false);
            }
        }

        public virtual void Back()
        {
            if (topPanel != null)
            {
                topPanel.Back();
            }
            else if (!isLock && mParentPanel != null && mParentPanel.panelStack.Contains(this))
            {
                mParentPanel.Pop(this, false);
            }
        }

        public virtual void BtnBack_Pressed()
        {
            Back();
        }

        // A dimmed full-panel button behind the panel's content (first child), switched off until needed.
        public Button CreateDarkLayer()
        {
            GameObject tLayer = new GameObject("DarkLayer", typeof(RectTransform), typeof(Image), typeof(Button));
            RectTransform tRect = (RectTransform)tLayer.transform;
            tRect.SetParent(transform, false);
            tRect.SetAsFirstSibling();
            RectTransform tPanelRect = transform as RectTransform;
            if (tPanelRect != null)
            {
                tRect.sizeDelta = tPanelRect.sizeDelta;
            }
            tLayer.GetComponent<Image>().color = new Color(0f, 0f, 0f, DARK_LAYER_ALPHA);
            return tLayer.GetComponent<Button>();
        }
        #endregion

        #region Showing and hiding
        private void Show(PanelController pParent, bool pInstant)
        {
            mParentPanel = pParent;
            mCovered = false;
            SetUp();
            StopFX();
            mHiding = false;
            gameObject.SetActive(true);
            BeforeShowing();
            pParent.OnAnyChildShow();
            RunFX(pInstant ? null : IE_ShowFX(), AfterShowing);
        }

        private void Pop(PanelController pPanel, bool pInstant)
        {
            panelStack.Remove(pPanel);
            PanelController tTop = topPanel;
            if (tTop != null && tTop.mCovered)
            {
                tTop.mCovered = false;
                tTop.gameObject.SetActive(true);
            }
            pPanel.Hide(pInstant);
        }

        private void Hide(bool pInstant)
        {
            PopAll(true);
            StopFX();
            mHiding = true;
            BeforeHiding();
            RunFX(pInstant ? null : IE_HideFX(), EndHiding);
        }

        private void PopAll(bool pInstant)
        {
            for (int i = panelStack.Count; i > 0 && panelStack.Count > 0; i--)
            {
                PopPanel(pInstant);
            }
        }

        private void EndHiding()
        {
            mEndingHide = true;
            gameObject.SetActive(false);
            mEndingHide = false;
            if (mHiding)
            {
                FinishHiding();
            }
        }

        private void FinishHiding()
        {
            mHiding = false;
            AfterHiding();
            onDidHide.Raise();
            if (mParentPanel != null)
            {
                mParentPanel.OnAnyChildHide();
            }
        }

        // Runs the FX's first step now (an FX that yields nothing ends at once), the rest as a coroutine.
        private void RunFX(IEnumerator pFX, Action pDone)
        {
            if (pFX == null || !isActiveAndEnabled || !pFX.MoveNext())
            {
                pDone();
                return;
            }
            mFX = StartCoroutine(IE_RunFX(pFX, pDone));
        }

        private IEnumerator IE_RunFX(IEnumerator pFX, Action pDone)
        {
            do
            {
                yield return pFX.Current;
            }
            while (pFX.MoveNext());
            mFX = null;
            pDone();
        }

        private void StopFX()
        {
            if (mFX != null)
            {
                StopCoroutine(mFX);
                mFX = null;
            }
        }

        private void SetUp()
        {
            if (mSetUp)
            {
                return;
            }
            mSetUp = true;
            if (canvas == null)
            {
                canvas = GetComponent<Canvas>();
            }
            if (canvasGroup == null)
            {
                canvasGroup = GetComponent<CanvasGroup>();
            }
            if (btnBack != null)
            {
                btnBack.onClick.AddListener(BtnBack_Pressed);
            }
        }

        private void SetInteractable(bool pInteractable)
        {
            if (canvasGroup != null)
            {
                canvasGroup.interactable = pInteractable;
            }
        }
        #endregion
    }
}
