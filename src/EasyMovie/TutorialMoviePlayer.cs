/*
 * Plays a tutorial video over a backdrop that blocks scene input, and reports how playback ended.
 * A caller prepares the player from a Resources clip or a URL, may wait for OnPrepareComplete,
 * then calls Play; game sound is switched off meanwhile. Reaching the end calls OnComplete(true),
 * while Skip (from a caller or the on-screen button) stops playback and calls OnComplete(false).
 * Both paths restore sound, hide the backdrop, clear OnComplete and raise the static OnUserAction
 * with End or Skip, and quitting the app raises AppQuit.
 */
using System.Collections;
using UnityEngine.Video;
using System;
using System.Linq;
using UnityEngine;

namespace EasyMovie
{
	public class TutorialMoviePlayer : MonoBehaviour 
	{
		private const string URL = "http://media.example/resources/AssetBundles/Video/Video1.mp4";
		private const string Path = "Video/Video1";

        [SerializeField] private VideoPlayer VideoPlayer;
		[SerializeField] private GameObject videoBack;

		/// <summary>
		/// When true, Prepare ignores any URL and loads the clip from the Resources path instead.
		/// </summary>
		public bool loadFromResouces;

		/// <summary>
		/// needShowButton drives OnGUI; canSkipVideo records whether the current Play allowed
		/// skipping, so end, skip and unpause know whether to touch the button.
		/// </summary>
		private bool needShowButton;
		private bool canSkipVideo;
		private int buttonFontSize = 20;
		private float buttonHeight = 50.0f;
		private float currentButtonWidth;
		private string skipText;
		private GUIStyle buttonTextStyle;

        /// <summary>
        /// Static, so it is shared by every player instance and is not cleared after firing, unlike
        /// OnComplete.
        /// </summary>
        public static Action<TutorialVideoEventType> OnUserAction;
        
        public enum  TutorialVideoEventType
        {
            End,
            Skip,
            AppQuit
        }
        /// <summary>
        /// One-shot: Complete and Skip invoke it and then set it to null, so it must be assigned
        /// again before each playback.
        /// </summary>
        public Action<bool> OnComplete;
        public Action<VideoPlayer> OnPrepareComplete;
        public bool Prepeared
	    {
            get { return VideoPlayer.isPrepared; }
	    }
        
		
		private void Start()
		{
			skipText = Lang.localeDictionary["flash:1493998313216"] + " >>";
			// Font grows with screen density: at 326 dpi, 2*326/100 = 6.52 rounds to 7, giving 27
			// from the base 20.
			buttonFontSize += Mathf.RoundToInt(2 * Screen.dpi / 100);
			// Width is a rough 15 pixels per character, so a 10-character label gives a 150-pixel
			// button.
			currentButtonWidth = skipText.Length * 15;
			needShowButton = false;
			canSkipVideo = false;
		    // Subscribing here means ends and preparations are only reported once Start has run.
		    VideoPlayer.loopPointReached += Complete;
            VideoPlayer.prepareCompleted += PrepareComplete;
		}

		void Complete(VideoPlayer source)
		{
			Debug.Log("[EasyMoviePlayer] Video is complete");

			if (canSkipVideo)
				DisableSkipButton();

            SoundManager.Instance.gameObject.SetActive(true);
            SetBackEnable(false);

            if (OnComplete != null)
            {
                OnComplete(true);
            }
            OnComplete = null;

		    if (OnUserAction != null)
		    {
		        OnUserAction(TutorialVideoEventType.End);
		    }
           
		}

        void PrepareComplete(VideoPlayer source)
        {
            Debug.Log("[EasyMoviePlayer] Video is prepared");
            if (OnPrepareComplete != null)
            {
                OnPrepareComplete(source);
            }
        }

        /// <summary>
        /// The URL only takes effect when loadFromResouces is false.
        /// </summary>
        public void Prepare(string url)
        {
            VideoPlayer.url = url;
            Prepare();
        }

        public VideoClip LoadClip(string path)
        {
            VideoClip Clip = (VideoClip)Resources.Load(path, typeof(VideoClip));
            return Clip;
        }

        public void SetBackEnable(bool enable)
        {
            NGUITools.SetActive(videoBack, enable);
            if (enable)
                RaycastThrow.Instance.BlockRaycast(null);
            else
                RaycastThrow.Instance.UnblockRaycast();
        }

        public void Prepare()
        {
            if (loadFromResouces)
            {
                VideoPlayer.source = VideoSource.VideoClip;
                VideoPlayer.clip = LoadClip(Path);
                
            }
            else
            {
                VideoPlayer.source = VideoSource.Url;
                // Keeps a URL set by Prepare(url) and falls back to the built-in address only when
                // none was set.
                if(string.IsNullOrEmpty(VideoPlayer.url))
                    VideoPlayer.url = URL;
            }
            // The backdrop and silenced sound are applied already during preparation, before Play.
            SetBackEnable(true);
                
            SoundManager.Instance.gameObject.SetActive(false);
            VideoPlayer.Prepare();
        }

	    /// <summary>
	    /// skipDelay is in seconds; the skip button appears only after it passes, and only if
	    /// canSkip is true.
	    /// </summary>
	    public void Play(bool canSkip = false, float skipDelay = 0.0f)
		{
			canSkipVideo = canSkip;		
            SoundManager.Instance.gameObject.SetActive(false);
            SetBackEnable(true);
			VideoPlayer.Play();

			if (canSkip)
				StartCoroutine(EnableSkipButtonDelayed_Coro(skipDelay));
			Debug.Log("[EasyMoviePlayer] Play video");
		}

		public void Pause()
		{
		    VideoPlayer.Pause();
		}

		/// <summary>
		/// Shows the skip button at once if skipping was allowed, even if the delay from Play has
		/// not yet passed.
		/// </summary>
		public void Unpause()
		{
			if (canSkipVideo)
				EnableSkipButton();

            SetBackEnable(true);
		    VideoPlayer.Play();
		}

		public void Skip()
		{
		    if (canSkipVideo)
                DisableSkipButton();

            SoundManager.Instance.gameObject.SetActive(true);
            VideoPlayer.Stop();
            SetBackEnable(false);
            
            if (OnComplete != null)
		    {
		        OnComplete(false);
		    }
            OnComplete = null;

		    if (OnUserAction != null)
		    {
		        OnUserAction(TutorialVideoEventType.Skip);
		    }
			Debug.Log("[EasyMoviePlayer] MoviePlayer is stop playing");
		}

        public void OnApplicationQuit()
        {
            if (VideoPlayer != null)
            {
                string lastVideoPath = string.Empty;
                // AppQuit is raised only when a listener is attached and the VideoPlayer still
                // exists.
                if (OnUserAction != null)
                {
                    lastVideoPath = VideoPlayer.clip != null
                        ? VideoPlayer.clip.originalPath
                        : VideoPlayer.url;
                    OnUserAction(TutorialVideoEventType.AppQuit);
                }
            }
        }
		private IEnumerator EnableSkipButtonDelayed_Coro(float delayTime)
		{
			yield return new WaitForSeconds(delayTime);
			EnableSkipButton();
		}

		private void EnableSkipButton()
		{
			needShowButton = true;
		}

		private void DisableSkipButton()
		{
			needShowButton = false;
		}

		/// <summary>
		/// OnGUI can run several times per frame; the button sits in the bottom-right corner, and a
		/// click calls Skip just as a caller would.
		/// </summary>
		private void OnGUI()
		{
			if(needShowButton)
			{
				buttonTextStyle = GUI.skin.label;
				buttonTextStyle.fontSize = buttonFontSize;

				if(GUI.Button(new Rect(Screen.width - currentButtonWidth, Screen.height - buttonHeight, currentButtonWidth, buttonHeight), skipText, buttonTextStyle)) 
					Skip();
			}
		}

		private void OnDestroy()
		{
			Debug.Log("[EasyMoviePlayer] MoviePlayer was destroyed");
		}
	}
}
