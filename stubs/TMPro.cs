// Stand-in for TextMeshPro (not its code): the one text type the game's scripts call.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        string _text;

        /// <summary>Prints the new text when it changes.</summary>
        public string text
        {
            get => _text;
            set
            {
                if (_text != value)
                {
                    _text = value;
                    Engine.Print($"[text] {name}: {value}");
                }
            }
        }
    }
}
