// Stand-in for the game engine's text package (TMPro): text state and a plain measure, one line of
// characters each a fixed share of the font size wide. Only what src/ and the other stand-ins call.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public struct TMP_LinkInfo
    {
        internal string Id;
        internal int FirstCharacter;
        internal int Length;

        public string GetLinkID()
        {
            return Id;
        }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public class TMP_Text : MaskableGraphic
    {
        internal const float CharacterShare = 0.5f;
        private static readonly Regex tag = new Regex("<[^>]*>");
        private static readonly Regex link = new Regex("<link=\"?([^\">]*)\"?>(.*?)</link>");

        [SerializeField]
        private string textValue = "";
        public float fontSize = 14;

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value ?? ""; }
        }

        public float preferredWidth
        {
            get { return GetPreferredValues(text).x; }
        }

        public Vector2 GetPreferredValues(string value)
        {
            // Width is the tag-free character count times half the font size, and height is one
            // font size, so "Hello" at 14 gives 35 by 14; TextMesh Pro measures the real glyphs,
            // spacing and line breaks.
            return new Vector2(tag.Replace(value ?? "", "").Length * CharacterShare * fontSize, fontSize);
        }

        /// <summary>
        /// Links and the visible characters they cover, tags left out.
        /// </summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                var links = new List<TMP_LinkInfo>();
                foreach (Match match in link.Matches(text))
                {
                    var first = tag.Replace(text.Substring(0, match.Index), "").Length;
                    links.Add(new TMP_LinkInfo { Id = match.Groups[1].Value, FirstCharacter = first, Length = tag.Replace(match.Groups[2].Value, "").Length });
                }
                return new TMP_TextInfo { linkInfo = links.ToArray() };
            }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public static class TMP_TextUtilities
    {
        /// <summary>
        /// The text runs on one line from the left edge of its rect.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (!RectTransformUtility.RectangleContainsScreenPoint(text.rectTransform, position))
            {
                return -1;
            }
            var corners = new Vector3[4];
            text.rectTransform.GetWorldCorners(corners);
            // Only the x offset from the left edge counts, and the camera argument is ignored;
            // TextMesh Pro tests the point against each link character's box and uses the camera
            // for canvases that are not screen-space overlay.
            var character = (int)((position.x - corners[0].x) / (TMP_Text.CharacterShare * text.fontSize));
            var links = text.textInfo.linkInfo;
            for (var i = 0; i < links.Length; i++)
            {
                if (character >= links[i].FirstCharacter && character < links[i].FirstCharacter + links[i].Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public class TMP_InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        public class SelectionEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SelectionEvent onDeselect = new SelectionEvent();
        public Graphic placeholder;
        public TMP_Text textComponent;
        public bool readOnly;
        [SerializeField]
        private string textValue = "";

        public string text
        {
            get { return textValue; }
            set
            {
                if (textValue == (value ?? ""))
                {
                    return;
                }
                SetTextWithoutNotify(value);
                onValueChanged.Invoke(textValue);
            }
        }

        public void SetTextWithoutNotify(string input)
        {
            textValue = input ?? "";
            if (textComponent != null)
            {
                textComponent.text = textValue;
            }
        }

        /// <summary>
        /// Does nothing here; in TextMesh Pro it gives the field focus for typing.
        /// </summary>
        public void ActivateInputField() { }
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        [SerializeField]
        private int dropdownValue;

        /// <summary>
        /// Clamped to the options; with no options, or an unchanged value, nothing happens.
        /// </summary>
        public int value
        {
            get { return dropdownValue; }
            set
            {
                if (options.Count == 0 || value == dropdownValue)
                {
                    return;
                }
                dropdownValue = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(dropdownValue);
            }
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData(t)));
        }

        public void ClearOptions()
        {
            options.Clear();
            dropdownValue = 0;
        }
    }
}
