// Stand-in for the Unity engine (UnityEngine): the built-in components the scripts use.
// Nothing is drawn or played and there is no physics beyond the trigger rule in Host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// A sphere of radius around the object's world position.
	public class Collider : Component
	{
		public bool isTrigger;
		public float radius = 0.5f;
	}

	public class Rigidbody : Component
	{
		public bool useGravity;
		public Vector3 velocity;
	}

	public class AnimationState
	{
		public float speed = 1;
	}

	// One state per clip the host adds; remembers the clip last played.
	public class Animation : Component, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		string playing;

		public void AddClip(string name) { states.Add(new AnimationState()); }

		public void Play(string name) { playing = name; }

		public void CrossFade(string name) { playing = name; }

		public bool IsPlaying(string name) => playing == name;

		public IEnumerator GetEnumerator() => states.GetEnumerator();
	}

	public class Animator : Component
	{
		internal string state;

		public void Play(string stateName) { state = stateName; }
	}

	public class AudioSource : Component
	{
		public void Play() { Console.WriteLine("sound " + name); }
	}

	public class Light : Component
	{
		public Color color;
		public float intensity;
	}

	public class GUITexture : Component
	{
		public Color color;
	}

	public class Sprite : Object
	{
	}
}
