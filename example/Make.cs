using UnityEngine;

public static class Make
{
    public static GameObject Object(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = position;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component
    {
        return Object(name, parent, position).AddComponent<T>();
    }

    public static AudioClip Clip(string name, float seconds = 1f)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static AudioClipData ClipData(string name, float seconds = 1f)
    {
        var data = new AudioClipData();
        data.Initialize(Clip(name, seconds));
        return data;
    }
}
