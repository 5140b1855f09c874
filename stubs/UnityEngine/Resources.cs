// Stand-in for Unity's Resources: the host registers the assets of each folder.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();

        static Resources()
        {
            Host.Resetting += folders.Clear;
        }

        public static void Register(string path, Object asset)
        {
            path = path.TrimEnd('/');
            if (!folders.TryGetValue(path, out var assets))
            {
                folders[path] = assets = new List<Object>();
            }
            assets.Add(asset);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return folders.TryGetValue(path.TrimEnd('/'), out var assets) ? assets.OfType<T>().Where(a => a != null).ToArray() : new T[0];
        }
    }
}
