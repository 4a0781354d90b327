// The island scene's tutorial parts: the full-screen fader LoadManager finds by name ("UIFader") and the
// tutorial's video player (TutorialMoviePlayer with its VideoPlayer and backdrop), wired as the scene would wire them.
using EasyMovie;
using UnityEngine;
using UnityEngine.Video;

namespace Host
{
	public partial class GameHost
	{
		void BuildTutorialParts(GameObject ui)
		{
			// the fader: a full-screen sprite whose tween fades the scene in from black as it opens
			GameObject fader = Child(ui, "UIFader");
			UIFadeController fade = fader.AddComponent<UIFadeController>();
			fade.sprite = fader.AddComponent<UISprite>();
			TweenAlpha fadeIn = fader.AddComponent<TweenAlpha>();
			fadeIn.to = 0f;
			fade.tween = fadeIn;

			// the video player: its backdrop shows only while a video is prepared or playing
			GameObject movie = Root("TutorialMoviePlayer");
			TutorialMoviePlayer player = movie.AddComponent<TutorialMoviePlayer>();
			Set(player, "VideoPlayer", movie.AddComponent<VideoPlayer>());
			GameObject videoBack = Child(ui, "VideoBack", false);
			videoBack.AddComponent<UISprite>();
			Set(player, "videoBack", videoBack);
		}
	}
}
