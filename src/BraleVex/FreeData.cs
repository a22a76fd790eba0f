/*
 * Exposes the music, sound effect and notification toggles, plus a synced user id, as static
 * properties stored through SimpleSaver. Each setter stores the value, raises the matching Action
 * for a toggle when one is subscribed, then saves immediately.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ralderix;

namespace BraleVex
{
	public class FreeData
	{
		public static Action<bool> onEnableMusic;
		public static Action<bool> onEnableSFX;
		public static Action<bool> onEnableNotification;

		public static bool EnableMusic {
			get {
				// A toggle that was never stored reads as true, so all three default to enabled.
				return SimpleSaver.instance.GetBool ("enable_music", true);
			}
			set {
				SimpleSaver.instance.Set ("enable_music", value);
				if (onEnableMusic != null) {
					onEnableMusic (value);
				}
				SimpleSaver.instance.Save ();
			}
		}

		public static bool EnableSFX {
			get {
				return SimpleSaver.instance.GetBool ("enable_sfx", true);
			}
			set {
				SimpleSaver.instance.Set ("enable_sfx", value);
				if (onEnableSFX != null) {
					onEnableSFX (value);
				}
				SimpleSaver.instance.Save ();
			}
		}

		public static bool EnableNotification {
			get {
				return SimpleSaver.instance.GetBool ("enable_notification", true);
			}
			set {
				SimpleSaver.instance.Set ("enable_notification", value);
				if (onEnableNotification != null) {
					onEnableNotification (value);
				}
				SimpleSaver.instance.Save ();
			}
		}

		public static string SyncedUserId {
			get {
				// An id that was never stored reads as the empty string.
				return SimpleSaver.instance.Get ("syncedUserId", "");
			}
			set {
				SimpleSaver.instance.Set ("syncedUserId", value);
				SimpleSaver.instance.Save ();
			}
		}
	}
}
