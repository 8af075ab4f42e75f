using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Plays a target's movie on the scene's video player.
/// </summary>
public class MoviePlayerManager : MonoBehaviour
{
	[SerializeField] VideoPlayer m_videoPlayer;

	public void LaunchMovie(VideoClip movie) {
		m_videoPlayer.clip = movie;
		m_videoPlayer.Play();
	}
}
