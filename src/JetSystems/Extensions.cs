using UnityEngine;

namespace JetSystems
{
    public static class Extensions
    {
        /// <summary>
        /// A copy of the vector with the named components replaced.
        /// </summary>
        public static Vector3 With(this Vector3 original, float? x = null, float? y = null, float? z = null)
        {
            return new Vector3(x ?? original.x, y ?? original.y, z ?? original.z);
        }

        /// <summary>
        /// Destroys every child of the transform.
        /// </summary>
        public static void Clear(this Transform transform)
        {
            foreach(Transform child in transform)
            {
                Object.Destroy(child.gameObject);
            }
        }
    }
}
