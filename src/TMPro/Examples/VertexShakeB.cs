/*
 * Animates a TextMeshPro text by rewriting its mesh vertices every 0.1 seconds. Each line gets one
 * small random rotation about its centre, and each visible character is scaled by a random factor
 * about its own centre. A coroutine started in Start does the work, while a text-changed handler
 * sets a flag that makes the coroutine reallocate its vertex buffers to match the new mesh sizes.
 */
using UnityEngine;
using System.Collections;

namespace TMPro.Examples
{
    
    public class VertexShakeB : MonoBehaviour
    {
        public float AngleMultiplier = 1.0f;
        public float SpeedMultiplier = 1.0f;
        public float CurveScale = 1.0f;

        private TMP_Text m_TextComponent;
        /// <summary>
        /// Set by ON_TEXT_CHANGED and at coroutine start; it tells the loop to resize its vertex
        /// buffers before the next pass.
        /// </summary>
        private bool hasTextChanged;


        void Awake()
        {
            m_TextComponent = GetComponent<TMP_Text>();
        }

        void OnEnable()
        {
            // The event is shared by TMP text objects; ON_TEXT_CHANGED filters for this component
            // only.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        }

        void OnDisable()
        {
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
        }

        void Start()
        {
            StartCoroutine(AnimateVertexColors());
        }


        void ON_TEXT_CHANGED(Object obj)
        {
            if (obj == m_TextComponent)
                hasTextChanged = true;
        }


        IEnumerator AnimateVertexColors()
        {
            // Force an update of the mesh
            m_TextComponent.ForceMeshUpdate();

            TMP_TextInfo textInfo = m_TextComponent.textInfo;
            // Starts empty, so the first pass, forced by hasTextChanged below, allocates one
            // buffer per mesh.
            Vector3[][] copyOfVertices = new Vector3[0][];

            hasTextChanged = true;

            while (true)
            {
                // Allocate buffer for vertices if necessary.
                if (hasTextChanged)
                {
                    // The outer array only grows, while the per-mesh arrays are reallocated on
                    // every change so their lengths match the current vertex counts.
                    if (copyOfVertices.Length < textInfo.meshInfo.Length)
                        copyOfVertices = new Vector3[textInfo.meshInfo.Length][];

                    for (int i = 0; i < textInfo.meshInfo.Length; i++)
                    {
                        int vertexCount = textInfo.meshInfo[i].vertices.Length;

                        copyOfVertices[i] = new Vector3[vertexCount];
                    }

                    hasTextChanged = false;
                }

                int characterCount = textInfo.characterCount;

                // If No Characters then just yield and wait for some text to be added
                if (characterCount == 0)
                {
                    // Polls every 0.25 s while the text is empty, instead of at the 0.1 s
                    // animation interval.
                    yield return new WaitForSeconds(0.25f);
                    continue;
                }

                int lineCount = textInfo.lineCount;

                for (int i = 0; i < lineCount; i++)
                {
                    int firstCharacterOfLine = textInfo.lineInfo[i].firstCharacterIndex;
                    int lastCharacterOfLine = textInfo.lineInfo[i].lastCharacterIndex;

                    // The line pivot is midway between the first character's bottom-left corner
                    // and the last character's top-right corner, so every character on the line
                    // rotates about the same point.
                    Vector3 pivot = (textInfo.characterInfo[firstCharacterOfLine].bottomLeft + textInfo.characterInfo[lastCharacterOfLine].topRight) / 2;

                    // One rotation per line per pass, between -0.25 and 0.25 degrees around Z, so
                    // the whole line tilts together.
                    Quaternion randomRotation = Quaternion.Euler(0, 0, Random.Range(-0.25f, 0.25f));

                    for (int j = firstCharacterOfLine; j <= lastCharacterOfLine; j++)
                    {
                        // Skip characters that are not visible
                        if (!textInfo.characterInfo[j].isVisible)
                            continue;

                        // Get the index of the material / sub text object used by this character.
                        int materialIndex = textInfo.characterInfo[j].materialReferenceIndex;

                        // Get the index of the first vertex of this character.
                        int vertexIndex = textInfo.characterInfo[j].vertexIndex;

                        // Reads the laid-out vertices from meshInfo; results go only into
                        // copyOfVertices and the Mesh, so the transforms do not build up from one
                        // pass to the next.
                        Vector3[] sourceVertices = textInfo.meshInfo[materialIndex].vertices;

                        // Midpoint of the quad's diagonal corners 0 and 2, used as the centre for
                        // this character's own scale.
                        Vector3 charMidBasline = (sourceVertices[vertexIndex + 0] + sourceVertices[vertexIndex + 2]) / 2;

                        Vector3 offset = charMidBasline;

                        // Moving the quad so the offset sits at the origin makes the following
                        // scale act about that point, not about the text's origin.
                        copyOfVertices[materialIndex][vertexIndex + 0] = sourceVertices[vertexIndex + 0] - offset;
                        copyOfVertices[materialIndex][vertexIndex + 1] = sourceVertices[vertexIndex + 1] - offset;
                        copyOfVertices[materialIndex][vertexIndex + 2] = sourceVertices[vertexIndex + 2] - offset;
                        copyOfVertices[materialIndex][vertexIndex + 3] = sourceVertices[vertexIndex + 3] - offset;


                        // Each visible character gets its own scale between 0.95 and 1.05 on every
                        // pass, e.g. 1.05 pushes each corner 5% further from the centre.
                        float randomscale = Random.Range(0.95f, 1.05f);
                        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, Vector3.one * randomscale);

                        copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
                        copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
                        copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
                        copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);

                        copyOfVertices[materialIndex][vertexIndex + 0] += offset;
                        copyOfVertices[materialIndex][vertexIndex + 1] += offset;
                        copyOfVertices[materialIndex][vertexIndex + 2] += offset;
                        copyOfVertices[materialIndex][vertexIndex + 3] += offset;

                        // Second change of origin: the quad is shifted relative to the line pivot,
                        // so the rotation below swings it about the line centre.
                        copyOfVertices[materialIndex][vertexIndex + 0] -= pivot;
                        copyOfVertices[materialIndex][vertexIndex + 1] -= pivot;
                        copyOfVertices[materialIndex][vertexIndex + 2] -= pivot;
                        copyOfVertices[materialIndex][vertexIndex + 3] -= pivot;

                        matrix = Matrix4x4.TRS(Vector3.one, randomRotation, Vector3.one);

                        copyOfVertices[materialIndex][vertexIndex + 0] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 0]);
                        copyOfVertices[materialIndex][vertexIndex + 1] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 1]);
                        copyOfVertices[materialIndex][vertexIndex + 2] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 2]);
                        copyOfVertices[materialIndex][vertexIndex + 3] = matrix.MultiplyPoint3x4(copyOfVertices[materialIndex][vertexIndex + 3]);

                        copyOfVertices[materialIndex][vertexIndex + 0] += pivot;
                        copyOfVertices[materialIndex][vertexIndex + 1] += pivot;
                        copyOfVertices[materialIndex][vertexIndex + 2] += pivot;
                        copyOfVertices[materialIndex][vertexIndex + 3] += pivot;
                    }

                }

                // Upload the mesh with the revised information
                for (int i = 0; i < textInfo.meshInfo.Length; i++)
                {
                    // Every mesh, including sub text objects for other materials, gets its buffer
                    // and is re-uploaded at its own index.
                    textInfo.meshInfo[i].mesh.vertices = copyOfVertices[i];
                    m_TextComponent.UpdateGeometry(textInfo.meshInfo[i].mesh, i);
                }

                // The next shake step comes after 0.1 s, giving about ten updates per second.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
