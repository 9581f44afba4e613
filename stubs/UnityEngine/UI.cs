// Stand-in for Unity's engine: TextMeshPro texts, the uGUI InputField, UnityEvent and the scene
// manager. Texts keep what is set on them and lay their characters out in a plain monospaced line
// so that code measuring them gets sizes; InputField takes the characters the host types.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public struct TMP_CharacterInfo
    {
        public float origin;
        public Vector3 bottomLeft, bottomRight;
    }

    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[8];
    }

    public class TMP_Text : MonoBehaviour
    {
        string m_text = "";
        TMP_TextInfo m_info;

        public string text { get => m_text; set { m_text = value ?? ""; m_info = null; } }
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public float fontSize { get; set; } = 36f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableAutoSizing { get; set; }
        public bool enableWordWrapping { get; set; } = true;
        public float characterSpacing { get; set; }
        public float lineSpacing { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public RectTransform rectTransform => (RectTransform)transform;

        // About 0.1 world unit of height a point, and characters 0.6 of that wide.
        float Advance => fontSize * 0.06f;
        float Width => m_text.Length * Advance;
        float Left
        {
            get
            {
                float half = rectTransform.sizeDelta.x / 2f;
                switch (alignment)
                {
                    case TextAlignmentOptions.TopLeft: case TextAlignmentOptions.Left: case TextAlignmentOptions.BottomLeft: return -half;
                    case TextAlignmentOptions.TopRight: case TextAlignmentOptions.Right: case TextAlignmentOptions.BottomRight: return half - Width;
                    default: return -Width / 2f;
                }
            }
        }

        /// <summary>
        /// These bounds are centred on the origin whatever the alignment, and every character
        /// counts as one fixed advance; TextMeshPro measures its laid-out mesh.
        /// </summary>
        public Bounds bounds => new Bounds { size = new Vector3(Width, m_text.Length == 0 ? 0 : fontSize * 0.1f, 0) };

        public TMP_TextInfo textInfo
        {
            get
            {
                if (m_info == null) ForceMeshUpdate();
                return m_info;
            }
        }

        /// <summary>
        /// This stub lays out only one unwrapped line and ignores word wrapping, auto-sizing and
        /// character and line spacing, all of which TextMeshPro applies.
        /// </summary>
        public void ForceMeshUpdate()
        {
            m_info = new TMP_TextInfo { characterInfo = new TMP_CharacterInfo[Math.Max(8, m_text.Length + 1)] };
            float x0 = Left, y = -fontSize * 0.05f;
            for (int i = 0; i < m_text.Length; i++)
                m_info.characterInfo[i] = new TMP_CharacterInfo
                {
                    origin = x0 + i * Advance,
                    bottomLeft = new Vector3(x0 + i * Advance, y, 0),
                    bottomRight = new Vector3(x0 + (i + 1) * Advance, y, 0)
                };
        }
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : MonoBehaviour
    {
        /// <summary>
        /// This value is a bare property, so setting it neither clamps to the options nor raises
        /// onValueChanged, as TMP_Dropdown's setter does.
        /// </summary>
        public int value { get; set; }
    }

    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public enum ContentType { Standard }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        string m_text = "";
        // Host: the inspector-wired event, raised whenever the text changes.
        internal UnityEngine.Events.UnityEvent onValueChanged = new UnityEngine.Events.UnityEvent();

        public string text
        {
            get => m_text;
            set
            {
                value ??= "";
                if (value == m_text) return;
                m_text = value;
                caretPosition = Math.Min(caretPosition, m_text.Length);
                onValueChanged.Invoke();
            }
        }
        public bool isFocused { get; private set; }
        public int caretPosition { get; set; }
        public ContentType contentType { get; set; }
        public OnValidateInput onValidateInput { get; set; }

        /// <summary>
        /// This stub focuses at once and unconditionally, whereas Unity's InputField takes focus on
        /// its next update and not when it is inactive or not interactable.
        /// </summary>
        public void ActivateInputField() => isFocused = true;
        public void Select() => isFocused = true;
        /// <summary>
        /// The shift argument is ignored here and no selection is made; in Unity, a true shift
        /// selects up to the end.
        /// </summary>
        public void MoveTextEnd(bool shift) => caretPosition = m_text.Length;

        internal override void EngineDisable() => isFocused = false;

        // Typed characters go to the focused field: '\b' deletes before the caret, the rest pass the
        // field's onValidateInput, which may change a character or refuse it with '\0'.
        internal static void ProcessTyping(string chars)
        {
            if (chars.Length == 0) return;
            InputField field = null;
            foreach (Component c in Engine.components)
                if (c is InputField f && f.IsLive && f.isActiveAndEnabled && f.isFocused) field = f;
            if (field == null) return;
            foreach (char ch in chars)
            {
                if (ch == '\b')
                {
                    if (field.caretPosition > 0)
                    {
                        field.caretPosition--;
                        field.text = field.m_text.Remove(field.caretPosition, 1);
                    }
                    continue;
                }
                char c = ch;
                if (field.onValidateInput != null)
                {
                    try { c = field.onValidateInput(field.m_text, field.caretPosition, c); }
                    catch (Exception e) { Engine.LogException(e); c = '\0'; }
                }
                if (c == '\0') continue;
                field.caretPosition++;
                field.text = field.m_text.Insert(field.caretPosition - 1, c.ToString());
            }
        }
    }
}

namespace UnityEngine.Events
{
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string method;
        public object argument;
    }

    // Calls made in Unity's inspector: a target object and a method name, invoked by name.
    [Serializable]
    public class UnityEvent
    {
        [SerializeField] internal List<PersistentCall> calls = new List<PersistentCall>();

        internal UnityEvent Add(Object target, string method, object argument = null)
        {
            calls.Add(new PersistentCall { target = target, method = method, argument = argument });
            return this;
        }

        public void Invoke()
        {
            foreach (PersistentCall c in calls.ToArray())
                if (c.target != null && !Engine.SendMessage(c.target, c.method, c.argument))
                    Debug.Log("UnityEvent: no method " + c.method + " on " + c.target.GetType().Name);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.LoadScene(sceneName, op);
            return op;
        }
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}

// Named by a using directive of the game's; nothing in it is used.
namespace UnityEngine.TextCore
{
    internal static class TextCoreNamespace { }
}
