// Stand-in for Unity's TextMeshPro package (TMPro): text components and the input field as
// state with their events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public float fontSize { get; set; } = 36f;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        [SerializeField] private TMP_Text m_TextComponent;

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        /// <summary>
        /// Nothing here edits or submits, so onEndEdit is never raised, whereas TextMeshPro's input
        /// field raises it when editing ends.
        /// </summary>
        public SubmitEvent onEndEdit = new SubmitEvent();

        public TMP_Text textComponent
        {
            get { return m_TextComponent; }
            set { m_TextComponent = value; }
        }

        public string text
        {
            get
            {
                return m_Text;
            }
            set
            {
                string v = value ?? "";
                if (m_Text != v)
                {
                    m_Text = v;
                    if (m_TextComponent != null)
                    {
                        m_TextComponent.text = v;
                    }
                    onValueChanged.Invoke(v);
                }
            }
        }

    }
}
