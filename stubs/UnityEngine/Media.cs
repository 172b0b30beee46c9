// Stand-in for what the engine draws and sounds (UnityEngine), not a renderer or audio engine:
// renderers, materials, lights, projectors, audio sources and particles only hold their state.

namespace UnityEngine
{
	public class Shader { }

	public class Material
	{
		public Shader shader;
	}

	public class Renderer : Behaviour
	{
		public Material material;
	}

	public class Light : Behaviour { }

	public class Projector : Behaviour
	{
		public float nearClipPlane, farClipPlane, aspectRatio = 1;
	}

	public class AudioClip { }

	public class AudioSource : Behaviour
	{
		public float pitch = 1, time, dopplerLevel = 1;
		float level = 1;
		// As in the engine, the volume is kept within 0 to 1.
		public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }
		public AudioClip clip;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		// A one-shot sound does not change what the source plays.
		public void PlayOneShot(AudioClip clip) { }
	}

	public class ParticleSystem : Component
	{
		public float gravityModifier, startSpeed, startLifetime, emissionRate, startSize;
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		// No particles are kept, so there are none to clear.
		public void Clear() { }
	}

	public class ParticleEmitter : Component { }
}
