using UnityEngine;

namespace BraleVex
{
    /// <summary>The scenery of a world (PrefabCollection.backgrounds, dungeonBackgrounds), shown behind the battle.</summary>
    public class BackgroundController : MonoBehaviour
    {
    }
}
