// Stand-in for Unity's UnityEngine.LayerMask (the engine is not available here): the host fills the layer table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        /// <summary>
        /// Every layer name starts out null here, whereas Unity predefines built-in layers such as
        /// Default at 0; names come only from SetLayerNames.
        /// </summary>
        private static string[] layerNames = new string[32];

        public int value;

        public static void SetLayerNames(params string[] namesByIndex)
        {
            layerNames = new string[32];
            Array.Copy(namesByIndex, layerNames, Math.Min(32, namesByIndex.Length));
        }

        public static int NameToLayer(string layerName) => Array.IndexOf(layerNames, layerName);

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var n in layerNames)
            {
                var layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }
}
