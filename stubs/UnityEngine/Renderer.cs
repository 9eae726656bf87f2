// Stand-in for UnityEngine.Renderer, SpriteRenderer, MeshRenderer, LineRenderer and ParticleSystem:
// plain components that keep what they are given to draw, and a particle system that counts as
// playing for its duration (or on while it loops).
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        [SerializeField] Material m_Material;
        [NonSerialized] bool ownMaterial;

        /// <summary>The renderer's own copy of its material, made on first use as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material { name = "Default-Material" };
                    ownMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0, 0, 1) };

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>The main module's duration and looping, as the prefab sets them.</summary>
        public float duration = 5f;
        public bool loop = true;
        [NonSerialized] double playedAt = double.NaN;

        public bool isPlaying => !double.IsNaN(playedAt) && (loop || Engine.time - playedAt < duration);

        /// <summary>Starts this system and those of its children, unless already playing.</summary>
        public void Play()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                if (!p.isPlaying) p.playedAt = Engine.time;
        }

        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playedAt = double.NaN;
        }
    }
}
