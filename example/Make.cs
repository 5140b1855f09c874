/*
 * Factory helpers used by every scene builder. They create named objects, optionally parented and
 * positioned, and attach colliders, menu items, animators and silent audio clips.
 */
using UnityEngine;

public static class Make
{
    public static GameObject Object(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // worldPositionStays is false, so position acts as an offset from the parent; with no
            // parent it is the world position.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = position;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component
    {
        return Object(name, parent, position).AddComponent<T>();
    }

    public static GameObject Box(string name, Transform parent, Vector3 position, Vector2 size, string layer = "Default", bool trigger = false)
    {
        var box = Add<BoxCollider2D>(name, parent, position);
        box.size = size;
        box.isTrigger = trigger;
        box.gameObject.layer = LayerMask.NameToLayer(layer);
        return box.gameObject;
    }

    public static T Item<T>(string name, Transform parent, string label) where T : UI_MenuItem
    {
        var item = Object(name, parent);
        item.AddComponent<UnityEngine.UI.Image>();
        item.AddComponent<UnityEngine.UI.Button>();
        // A null label skips the text child, which then shares the item's name.
        if (label != null)
        {
            Add<UnityEngine.UI.Text>(name, item.transform).text = label;
        }
        return item.AddComponent<T>();
    }

    public static Animator Animated(GameObject owner, string parameter, string method)
    {
        var animator = owner.AddComponent<Animator>();
        animator.AttachEvent(parameter, method);
        return animator;
    }

    public static AudioClip Clip(string name, float seconds = 1f)
    {
        // Clips are silent, mono and 44100 Hz. The sample count is seconds times 44100, truncated,
        // so 0.05 s gives 2205 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static AudioClipData ClipData(string name, float seconds = 1f)
    {
        var data = new AudioClipData();
        data.Initialize(Clip(name, seconds));
        return data;
    }
}
