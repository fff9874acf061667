// Stand-in for the Unity engine, not Unity's code: components, and time, input and scenes fed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public static class Input
	{
		public static int buttonDown = -1;

		public static bool GetMouseButtonDown(int button)
		{
			return button == buttonDown;
		}
	}

	public class Collider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class Material : Object
	{
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}
	}

	public class Camera : Component
	{
		public int cullingMask = -1;
	}

	public class Animator : Component
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public bool GetBool(string name)
		{
			return bools.GetValueOrDefault(name);
		}
	}

	public class AudioSource : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static Action<string> build;
		static Scene activeScene;

		public static Scene GetActiveScene()
		{
			return activeScene;
		}

		/// <summary>
		/// Loading clears the object list and builds the scene at once through the host's callback,
		/// unlike Unity, which loads it on the next frame.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			GameObject.all.Clear();
			activeScene.name = sceneName;
			build(sceneName);
		}
	}
}
