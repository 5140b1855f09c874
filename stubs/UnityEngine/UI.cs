// Stand-in for Unity's UnityEngine.UI (Button, Image, Text, GridLayoutGroup): the uGUI package is not available here.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public bool interactable { get; set; } = true;

        public Animator animator
        {
            get { return GetComponent<Animator>(); }
        }

        public void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Image : MonoBehaviour
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : MonoBehaviour
    {
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
    }
}
