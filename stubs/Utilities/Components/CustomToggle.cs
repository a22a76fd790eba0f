// Stand-in for Utilities.Components.CustomToggle (the maker's general Unity utility library): an on/off switch
// on a button: a click flips it and tells onValueChanged; SetValue sets it from code, telling or not.
// The on and off graphics (set in the inspector) show the state.
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace Utilities.Components
{
    public class CustomToggle : MonoBehaviour
    {
        public Action<bool> onValueChanged;

        [SerializeField] private GameObject mOnGraphic;
        [SerializeField] private GameObject mOffGraphic;

        private bool mIsOn;

        private void Awake()
        {
            Button tButton = GetComponent<Button>();
            if (tButton != null)
            {
                tButton.onClick.AddListener(() => SetValue(!mIsOn, true));
            }
        }

        public void SetValue(bool pIsOn, bool pNotify)
        {
            mIsOn = pIsOn;
            if (mOnGraphic != null)
            {
                mOnGraphic.SetActive(pIsOn);
            }
            if (mOffGraphic != null)
            {
                mOffGraphic.SetActive(!pIsOn);
            }
            if (pNotify)
            {
                onValueChanged.Raise(pIsOn);
            }
        }
    }
}
