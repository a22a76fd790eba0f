/*
 * Subclass of OptimizedVerticalScrollView that adds no members of its own.
 */
using UnityEngine;
using Utilities.Components;

namespace BraleVex.UI
{
    public class MaterialScrollView : OptimizedVerticalScrollView
    {
    }
}
