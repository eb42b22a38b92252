// Stand-in for UnityEngine.UI (not the engine's UI): plain holders of the values that src/ sets.
// A Text whose text changes prints "[text] <path>: <text>" in place of drawing it; setting a
// Slider's value or a Toggle's isOn fires its onValueChanged, as in the engine.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        private string value = "";
        public int fontSize = 14;
        public float lineSpacing = 1;

        public string text
        {
            get => value;
            set
            {
                if (this.value != value)
                {
                    this.value = value;
                    Console.WriteLine("[text] " + transform.Path() + ": " + value);
                }
            }
        }
    }

    public class Outline : Behaviour
    {
        public Color effectColor;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class Slider : Behaviour
    {
        private float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            set => onValueChanged.Change(ref current, value);
        }
    }

    public class Toggle : Behaviour
    {
        private bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set => onValueChanged.Change(ref on, value);
        }
    }
}
