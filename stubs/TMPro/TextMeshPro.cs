// Stand-in for TextMesh Pro (Unity's text package, namespace TMPro): text components that keep their text,
// alignment and sorting order; the colour and the rest come from the UI Graphic they derive from, as in Unity.
// Nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        Top
    }

    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string mText = string.Empty;
        [SerializeField] private TextAlignmentOptions mAlignment;

        public virtual string text
        {
            get { return mText; }
            set { mText = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return mAlignment; }
            set { mAlignment = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    // The world-space text: drawn by a mesh renderer in Unity, hence its own sorting order.
    public class TextMeshPro : TMP_Text
    {
        [SerializeField] private int mSortingOrder;

        public int sortingOrder
        {
            get { return mSortingOrder; }
            set { mSortingOrder = value; }
        }
    }
}
