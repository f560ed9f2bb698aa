// Stand-in for Unity's UnityEngine.UI and TMPro, not Unity itself: only what the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public class SliderEvent : List<Action<float>> { public void AddListener(Action<float> call) => Add(call); }

        public SliderEvent onValueChanged = new();
        float current;

        public float value
        {
            get => current;
            // Unlike Unity's Slider, no min or max clamps the value.
            set
            {
                if (value == current)
                    return;
                current = value;
                onValueChanged.ForEach(call => call(value));
            }
        }
    }

    public class RawImage : Component
    {
        public Texture2D texture;
        public bool enabled = true;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component { public string text; }
}
