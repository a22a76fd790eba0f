// Stand-in for UnityEngine.UI (Unity engine): the UI components hold their state (sprite, color, text,
// fillAmount, isOn, value, interactable ...) and raise their events: a Button's onClick, a Toggle's,
// Slider's or Dropdown's onValueChanged when the value changes. Nothing is drawn and layout groups place nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color mColor = Color.white;
        [SerializeField] private Material mMaterial;
        [SerializeField] private bool mRaycastTarget = true;

        public virtual Color color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        public virtual Material material
        {
            // When no material is assigned, this stub returns null, whereas Unity's Graphic falls
            // back to its defaultMaterial.
            get { return mMaterial; }
            set { mMaterial = value; }
        }

        public virtual bool raycastTarget
        {
            get { return mRaycastTarget; }
            set { mRaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize()
        {
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite mSprite;
        [SerializeField] private bool mPreserveAspect;
        [SerializeField] private float mFillAmount = 1f;

        public Sprite sprite
        {
            get { return mSprite; }
            set { mSprite = value; }
        }

        public bool preserveAspect
        {
            get { return mPreserveAspect; }
            set { mPreserveAspect = value; }
        }

        public float fillAmount
        {
            get { return mFillAmount; }
            set { mFillAmount = Mathf.Clamp01(value); }
        }

        // The sprite's size in pixels.
        public override void SetNativeSize()
        {
            // Unity divides the sprite's rect by the sprite's pixels per unit relative to the
            // canvas's reference pixels per unit. So this stub's size matches Unity's only when
            // those two are equal.
            if (mSprite != null)
            {
                rectTransform.sizeDelta = new Vector2(mSprite.rect.width, mSprite.rect.height);
            }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string mText = "";

        public virtual string text
        {
            get { return mText; }
            set { mText = value ?? ""; }
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool mInteractable = true;
        [SerializeField] private Graphic mTargetGraphic;

        public bool interactable
        {
            get { return mInteractable; }
            set { mInteractable = value; }
        }

        public Graphic targetGraphic
        {
            get { return mTargetGraphic; }
        }

        public Image image
        {
            get { return mTargetGraphic as Image; }
        }

        // As the editor does when the component is added: the object's own graphic is the target.
        protected override void Awake()
        {
            if (mTargetGraphic == null)
            {
                mTargetGraphic = GetComponent<Graphic>();
            }
        }

    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent mOnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return mOnClick; }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private bool mIsOn;
        [SerializeField] private ToggleGroup mGroup;

        public bool isOn
        {
            get { return mIsOn; }
            set { Set(value); }
        }

        public ToggleGroup group
        {
            get { return mGroup; }
            set
            {
                if (mGroup != null)
                {
                    mGroup.mToggles.Remove(this);
                }
                mGroup = value;
                JoinGroup();
            }
        }

        // A toggle belongs to its group while it is active and enabled.
        protected override void OnEnable()
        {
            JoinGroup();
        }

        protected override void OnDisable()
        {
            if (mGroup != null)
            {
                mGroup.mToggles.Remove(this);
            }
        }

        private void JoinGroup()
        {
            if (mGroup == null || !isActiveAndEnabled)
            {
                return;
            }
            if (!mGroup.mToggles.Contains(this))
            {
                mGroup.mToggles.Add(this);
            }
            if (mIsOn)
            {
                mGroup.NotifyToggleOn(this);
            }
        }

        // In an active group that can't be all off, the last toggle on stays on.
        private void Set(bool pValue)
        {
            if (mIsOn == pValue)
            {
                return;
            }
            bool tInGroup = mGroup != null && mGroup.isActiveAndEnabled && isActiveAndEnabled;
            // Here, refusing to switch off the last toggle leaves isOn true and raises no event.
            // Unity also keeps the toggle on, but it still invokes onValueChanged with true.
            if (!pValue && tInGroup && !mGroup.mAllowSwitchOff && !mGroup.AnyOtherOn(this))
            {
                return;
            }
            mIsOn = pValue;
            if (pValue && tInGroup)
            {
                mGroup.NotifyToggleOn(this);
            }
            onValueChanged.Invoke(pValue);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> mToggles = new List<Toggle>();

        [SerializeField] internal bool mAllowSwitchOff;

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not part of this group. This stub
        /// has no such check and turns the others off anyway.
        /// </summary>
        internal void NotifyToggleOn(Toggle pToggle)
        {
            bool tAllowSwitchOff = mAllowSwitchOff;
            mAllowSwitchOff = true;
            foreach (Toggle tToggle in mToggles.ToArray())
            {
                if (tToggle != pToggle)
                {
                    tToggle.isOn = false;
                }
            }
            mAllowSwitchOff = tAllowSwitchOff;
        }

        internal bool AnyOtherOn(Toggle pToggle)
        {
            foreach (Toggle tToggle in mToggles)
            {
                if (tToggle != pToggle && tToggle.isOn)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float mMinValue;
        [SerializeField] private float mMaxValue = 1f;
        [SerializeField] private float mValue;
        [SerializeField] private SliderEvent mOnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return mOnValueChanged; }
        }

        public float maxValue
        {
            get { return mMaxValue; }
            set { mMaxValue = value; Set(mValue); }
        }

        // Kept between minValue and maxValue.
        public float value
        {
            get { return mValue; }
            set { Set(value); }
        }

        private void Set(float pValue)
        {
            float tValue = Mathf.Clamp(pValue, mMinValue, mMaxValue);
            if (tValue == mValue)
            {
                return;
            }
            mValue = tValue;
            mOnValueChanged.Invoke(tValue);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string mText;

            public string text
            {
                get { return mText; }
                set { mText = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<OptionData> mOptions = new List<OptionData>();
        [SerializeField] private int mValue;
        [SerializeField] private DropdownEvent mOnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return mOptions; }
        }

        public DropdownEvent onValueChanged
        {
            get { return mOnValueChanged; }
        }

        // An index into options; setting it to another option raises onValueChanged.
        public int value
        {
            get { return mValue; }
            set
            {
                if (value == mValue || mOptions.Count == 0)
                {
                    return;
                }
                mValue = Mathf.Clamp(value, 0, mOptions.Count - 1);
                mOnValueChanged.Invoke(mValue);
            }
        }

        public void ClearOptions()
        {
            mOptions.Clear();
            mValue = 0;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform mContent;
        [SerializeField] private RectTransform mViewport;
        [SerializeField] private bool mVertical = true;

        public RectTransform content
        {
            get { return mContent; }
            set { mContent = value; }
        }

        public RectTransform viewport
        {
            get { return mViewport; }
            set { mViewport = value; }
        }

        public bool vertical
        {
            get { return mVertical; }
            set { mVertical = value; }
        }

        // Nothing scrolls by itself here: there is no movement to stop.
        public virtual void StopMovement()
        {
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class VerticalLayoutGroup : UIBehaviour
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class GridLayoutGroup : UIBehaviour
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float mPreferredHeight = -1f;

        public virtual float preferredHeight
        {
            get { return mPreferredHeight; }
            set { mPreferredHeight = value; }
        }
    }
}
