/*
 * Spawns NumberOfNPC yellow "@" text objects, all at the world origin, once when the scene starts.
 * SpawnType 0 gives each object a TextMeshPro component, and any other value gives it the legacy
 * TextMesh drawn with TheFont.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject empty = new GameObject();
                    // Every object goes to the same origin position, so the glyphs sit exactly on
                    // top of each other.
                    empty.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro text3D = empty.AddComponent<TextMeshPro>();
                    text3D.alignment = TextAlignmentOptions.Center;
                    text3D.fontSize = 96;
                    text3D.text = "@";
                    text3D.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject empty = new GameObject();
                    empty.transform.position = new Vector3(0, 0, 0);

                    TextMesh text = empty.AddComponent<TextMesh>();
                    // The TextMesh renderer takes the font's own material, so TheFont must be
                    // assigned whenever SpawnType is not 0.
                    text.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    text.font = TheFont;
                    text.anchor = TextAnchor.MiddleCenter;
                    text.fontSize = 96;
                    text.color = new Color32(255, 255, 0, 255);

                    text.text = "@";
                }
            }
        }


    }
}
