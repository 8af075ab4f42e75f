// Stand-in for Unity's video module: a VideoClip is a named asset, and a VideoPlayer only records
// which clip it plays (there is no decoder or screen here).
namespace UnityEngine.Video
{
	public class VideoClip : Object { }

	public class VideoPlayer : Behaviour
	{
		public VideoClip clip;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			Debug.Log("VideoPlayer " + gameObject.name + ": playing " + (clip != null ? clip.name : "no clip"));
		}
	}
}
