/*
 * Building view with no behavior beyond the BuildingView base.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class CastleView : BuildingView
    {
    }
}
