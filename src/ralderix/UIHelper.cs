/*
 * Provides null-tolerant helpers for Unity UI components, sprite and orthographic camera sizes,
 * and prefab instantiation. Most setters skip a null target and return their argument, so calls
 * can be chained.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using TMPro;

namespace ralderix {
	public static class UIHelper {
		/// <summary>
		/// A null component is skipped and returned unchanged, so calls can be chained.
		/// </summary>
		public static T setVisible<T> (this T pObject, bool pVisible) where T : Component {
			if (pObject != null) {
				pObject.gameObject.SetActive (pVisible);
			}
			return pObject;
		}

		public static bool isVisible<T> (this T pObject) where T : Component {
			return pObject != null && pObject.gameObject.activeSelf;
		}

		public static Text setText (Text pText, string pContent) {
			if (pText != null) {
				pText.text = pContent;
			}
			return pText;
		}

		public static TextMeshProUGUI setText (this TextMeshProUGUI pText, string pContent) {
			if (pText != null) {
				pText.text = pContent;
			}
			return pText;
		}

		public static TextMeshPro setText (TextMeshPro pText, string pContent) {
			if (pText != null) {
				pText.text = pContent;
			}
			return pText;
		}

		/// <summary>
		/// A null sprite leaves the current sprite in place.
		/// </summary>
		public static Image setSprite (this Image pImage, Sprite pSrite) {
			if (pImage != null && pSrite != null) {
				pImage.sprite = pSrite;
			}
			return pImage;
		}

		/// <summary>
		/// Example: a sprite 128 pixels wide at 100 pixels per unit is 1.28 units wide.
		/// </summary>
		public static Vector2 getSpriteSize (Sprite pSprite) {
			return new Vector2 (pSprite.rect.width / pSprite.pixelsPerUnit, pSprite.rect.height / pSprite.pixelsPerUnit);
		}

		public static Vector2 getCameraSize (this Camera pCamera) {
			// Valid for orthographic cameras: size 5 at 16:9 gives a view 10 units high and about
			// 17.78 wide.
			float H = pCamera.orthographicSize * 2;
			return new Vector2 (H * pCamera.aspect, H);
		}

		public static T instantiate<T> (this T pT, Transform pParent) where T : Component {
			return instantiate (pT, pParent, true);
		}

		public static T instantiate<T> (T pT, Transform pParent, bool pVisible) where T : Component {
			return instantiate (pT, null, pParent, pVisible);
		}

		public static T instantiate<T> (T pT, string pName, Transform pParent) where T : Component {
			return instantiate (pT, pName, pParent, true);
		}

		/// <summary>
		/// All instantiate overloads end here. The copy is parented without keeping world position,
		/// then reset to local zero position, zero rotation and unit scale, and shown or hidden;
		/// the name changes only when one is given.
		/// </summary>
		public static T instantiate<T> (T pT, string pName, Transform pParent, bool pVisible) where T : Component {
			T t = Object.Instantiate<T> (pT);
			if (pName != null) {
				t.name = pName;
			}
			// Unity's object truth test treats a destroyed parent like null.
			if (pParent) {
				t.transform.SetParent (pParent, false);
			}
			resetTransform (t.transform);
			setVisible (t, pVisible);

			return t.GetComponent<T> ();
		}

		public static void resetTransform (Transform pTrans) {
			pTrans.localScale = Vector3.one;
			pTrans.localRotation = Quaternion.Euler (Vector3.zero);
			pTrans.localPosition = Vector3.zero;
		}

		public static GameObject createGameObject (string pName, Transform pParent) {
			GameObject go = new GameObject (pName);
			if (pParent != null) {
				// The single-argument SetParent keeps the new object's world position.
				go.transform.SetParent (pParent);
			}
			return go;
		}

		/// <summary>
		/// Only alpha changes; red, green and blue are copied from the current color.
		/// </summary>
		public static void setAlpha (Image pImage, float pAlpha) {
			if (pImage) {
				pImage.color = new Color (pImage.color.r, pImage.color.g, pImage.color.b, pAlpha);
			}
		}

		public static void setAlpha (Text pText, float pAlpha) {
			if (pText) {
				pText.color = new Color (pText.color.r, pText.color.g, pText.color.b, pAlpha);
			}
		}

		public static void setAlpha (TextMeshProUGUI pText, float pAlpha) {
			if (pText) {
				pText.color = new Color (pText.color.r, pText.color.g, pText.color.b, pAlpha);
			}
		}
	}
}
