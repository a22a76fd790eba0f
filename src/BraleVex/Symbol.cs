/*
 * Holds single-character string constants from U+0080 to U+008E, named after icons such as arrows,
 * hearts and volume levels. They are for text drawn with a font that maps these code points.
 */
using UnityEngine;

namespace BraleVex
{
    public class Symbol
    {
        public const string ARROW_LEFT = "\x0080";
        public const string ARROW_RIGHT = "\x0081";
        public const string ARROW_UP = "\x0082";
        public const string ARROW_DOWN = "\x0083";
        public const string RELOAD_RIGHT = "\x0084";
        public const string RELOAD_LEFT ="\x0085";
        public const string HEART = "\x0086";
        public const string VOLUME_LV0 = "\x0089";
        public const string VOLUME_MUTE = "\x008A";
        public const string VOLUME_LV1 = "\x008B";
        public const string VOLUME_LV3 = "\x008C";
        public const string STAR = "\x008D";
        public const string X = "\x008E";
    }
}
