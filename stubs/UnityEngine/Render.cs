// Stand-in for Unity's rendering components (not Unity's code): data only, nothing is drawn or animated.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_material;

		public Material sharedMaterial { get => m_material; set => m_material = value; }

		// the renderer's own copy, made on first use as Unity does
		public Material material
		{
			get
			{
				if (m_material != null && m_material.m_owner != this)
				{
					m_material = new Material(m_material) { name = m_material.name + " (Instance)" };
					m_material.m_owner = this;
				}
				return m_material;
			}
			set
			{
				m_material = value;
				if (value != null && value.m_owner == null) value.m_owner = this;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public float intensity = 1f, shadowStrength = 1f;
		public Color color = Color.white;
		public LightShadows shadows;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public struct AnimatorStateInfo
	{
		internal string m_name;
		public bool IsName(string name) => name == m_name;
	}

	// no controller is loaded: the state is always "Null"; triggers are kept
	public class Animator : Behaviour
	{
		static readonly ConditionalWeakTable<Animator, List<string>> s_triggers = new ConditionalWeakTable<Animator, List<string>>();
		public List<string> triggers => s_triggers.GetValue(this, _ => new List<string>());
		public void SetTrigger(string name) { triggers.Add(name); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = "Null" };
	}
}
