// Stand-in for TextMesh Pro (TMP_Text, TextMeshProUGUI, TextMeshPro, text info, mesh info): a plain stand-in; keeps text and settings, and its text info has one character and four blank vertices per character of text.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Left = 513, Center = 514 }

    [Flags]
    public enum TMP_VertexDataUpdateFlags { None = 0, Vertices = 1, Uv0 = 2, Uv2 = 4, Uv4 = 8, Colors32 = 16, All = 255 }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
        public Color32[] colors32;
    }

    [Serializable]
    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0], colors32 = new Color32[0] } };
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        private TMP_TextInfo m_TextInfo;

        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public float characterSpacing;
        public Vector4 margin;
        public int maxVisibleCharacters = 99999;

        public virtual string text
        {
            get => m_text;
            set { m_text = value ?? ""; ForceMeshUpdate(); }
        }

        public void SetText(string sourceText) => text = sourceText;

        public TMP_TextInfo textInfo { get { if (m_TextInfo == null) ForceMeshUpdate(); return m_TextInfo; } }

        public Mesh mesh => textInfo.meshInfo[0].mesh;

        // Refills the same text info in place, as TMP does: per-letter effects that hold it see the fresh colors.
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            TMP_TextInfo info = m_TextInfo ??= new TMP_TextInfo();
            string s = m_text ?? "";
            // Each character of the raw string counts, rich-text tags included, and every one gets
            // four vertices left at zero; TextMesh Pro parses tags out and places glyph vertices
            // from the font.
            int n = s.Length;
            info.characterCount = n;
            if (info.characterInfo.Length != n) info.characterInfo = new TMP_CharacterInfo[n];
            for (int i = 0; i < n; i++)
                info.characterInfo[i] = new TMP_CharacterInfo { character = s[i], isVisible = !char.IsWhiteSpace(s[i]), vertexIndex = 4 * i };
            ref TMP_MeshInfo m = ref info.meshInfo[0];
            if (m.vertices.Length != 4 * n) { m.vertices = new Vector3[4 * n]; m.colors32 = new Color32[4 * n]; }
            else Array.Clear(m.vertices);
            Array.Fill(m.colors32, (Color32)color);
            if (m.mesh == null) m.mesh = new Mesh();
            m.mesh.vertices = m.vertices;
        }

        /// <summary>
        /// Both bodies are empty here; in TextMesh Pro these push edited text info vertices and
        /// colors to the mesh, so per-letter changes show nothing in this stub.
        /// </summary>
        public virtual void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
        public virtual void UpdateGeometry(Mesh mesh, int index) { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
