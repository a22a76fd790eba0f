using UnityEngine;

namespace BraleVex
{
    /// <summary>A touch (or an auto tap) in world space; id is the finger.</summary>
    public class TapPoint
    {
        public int id;
        /// <summary>
        /// World-space position, converted from screen by the view camera.
        /// </summary>
        public Vector2 position;
    }
}
