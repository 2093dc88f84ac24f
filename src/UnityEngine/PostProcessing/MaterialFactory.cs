/*
 * Caches one material per shader name, creating it from Shader.Find on first request, and destroys
 * every cached material on Dispose.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;
            // Unknown shader names throw ArgumentException and are not cached, so every later call
            // repeats the lookup.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                {
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));
                }

                // Names the material after the last path segment, e.g. "Hidden/Post FX/Bloom"
                // becomes "PostFX - Bloom"; DontSave keeps it out of saved scenes.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var mat in m_Materials)
                GraphicsUtils.Destroy(mat.Value);

            // Clearing lets the factory be reused after Dispose, rebuilding materials on demand.
            m_Materials.Clear();
        }
    }
}
