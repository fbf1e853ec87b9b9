// Stands in for the Unity engine (not rebuilt): the built-in components that the game uses. Art is missing,
// so particles, animations and the camera hold their values and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}

	/// <summary>Moved by the frame loop under gravity.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public Vector3 worldVelocity;
	}

	public class ParticleAnimator : Component
	{
		private Color[] colors = new Color[5];

		/// <summary>As in Unity, a copy comes out and a copy goes in.</summary>
		public Color[] colorAnimation
		{
			get { return (Color[])colors.Clone(); }
			set { colors = (Color[])value.Clone(); }
		}
	}

	public class AnimationClip
	{
	}

	public class AnimationState
	{
		public float time;
		public bool enabled;
	}

	public class Animation : Component
	{
		private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				return states.TryGetValue(name, out state) ? state : null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState();
		}

		/// <summary>The clips are art, which is missing: nothing to apply.</summary>
		public void Sample()
		{
		}

		internal override Component Clone(GameObject owner)
		{
			Animation a = (Animation)base.Clone(owner);
			a.states = states.ToDictionary(s => s.Key, s => new AnimationState());
			return a;
		}
	}

	public class Camera : Component
	{
		public static Camera main
		{
			get { return Engine.scene.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		/// <summary>A fixed view: the camera's position at the centre of the screen, 20 pixels a unit.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 eye = transform.position;
			return new Vector3(Screen.width / 2 + (position.x - eye.x) * 20, Screen.height / 2 + (position.y - eye.y) * 20, position.z - eye.z);
		}
	}
}
