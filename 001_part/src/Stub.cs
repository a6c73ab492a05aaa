/*
 * Runs the splash sequence. A sprite fades in and out, then a GAF bumper clip plays, and when that
 * clip stops a video plays on a quad sized to the screen. After the video, the screen goes black
 * and the CNFakeAd object appears with a close control that slides in. The first touch after that
 * control arrives fades the screen to black, destroys the splash objects and calls
 * Master.MandatoryInitialize. Each stage is chained through tween OnComplete callbacks or clip
 * events, and both "loading_ends" timings come from GetStopwatch through the shared static
 * lastStop.
 */
using System.Collections.Generic;
using DG.Tweening;
using GAF.Core;
using UnityEngine;
using UnityEngine.Video;

public class Stub : MonoBehaviour
{
	public static bool lowMemory;

	public tk2dSlicedSprite FadeBlack;

	public GameObject JBKongIntro;

	public VideoPlayer CNIntro;

	public GameObject CNFakeAd;

	private Transform videoQuad;

	private Transform XToClose;

	private float xToCloseY;

	private bool canGoOn;

	private static float lastStop;

	private void Start()
	{
		Kong.AddEvent("loading_ends", new Dictionary<string, object>
		{
			{
				"load_time_ms",
				GetStopwatch()
			},
			{
				"loading_type",
				"splash_started"
			}
		});
		// Restarts the interval that the "splash_finished" event in OnFinish will measure.
		lastStop = Time.time;
		CNIntro.gameObject.SetActive(value: false);
		CNIntro.errorReceived += OnErrorVideo;
		CNFakeAd.SetActive(value: false);
		FadeBlack.color = new Color(0f, 0f, 0f, 0f);
		videoQuad = GameObject.Find("VideoQuad").transform;
		XToClose = GameObject.Find("Closer").transform;
		xToCloseY = XToClose.transform.position.y;
		// The closer is parked 200 units above its saved Y; ShowWatchPPG slides it back to
		// xToCloseY and HideWatchPPG sends it up again.
		XToClose.transform.Translate(new Vector3(0f, 200f, 0f));
		Camera camera = Object.FindObjectOfType<Camera>();
		videoQuad.position = camera.transform.position + new Vector3(0f, 0f, 750f);
		Vector3 size = new Vector3(camera.pixelWidth, camera.pixelHeight, 1f);
		// The screen aspect is divided by 16:9 (1.7778). On a 2560x1080 screen that gives 2.370 /
		// 1.778 = 1.333, so the quad becomes 2560x1440; on any 16:9 screen it stays 1920x1080.
		float aspectScale = size.x / size.y / 1.77777779f;
		size = new Vector3(1920f * aspectScale, 1080f * aspectScale);
		videoQuad.localScale = size;
		videoQuad.gameObject.SetActive(value: false);
		Application.targetFrameRate = 60;
		// The "2x" sprite platform is chosen only when the screen is at least 1550 pixels wide and
		// reports more than 1000 MB of system memory.
		if (Screen.width >= 1550 && SystemInfo.systemMemorySize > 1000)
		{
			tk2dSystem.CurrentPlatform = "2x";
		}
		lowMemory = SystemInfo.systemMemorySize < 500;
		LoadAudioController.stubbing = true;
		JBKongIntro.GetComponentInChildren<GAFMovieClip>().stop();
		// Because the clip is stopped first, its on_stop_play fires only after it has been played
		// and stopped, and that is what moves on to the video.
		JBKongIntro.GetComponentInChildren<GAFMovieClip>().on_stop_play += ShowCNIntro;
		SpriteRenderer rend = GetComponentInChildren<SpriteRenderer>();
		rend.color = new Color(1f, 1f, 1f, 0f);
		DOTween.To(() => rend.color, delegate(Color x)
		{
			rend.color = x;
		}, new Color(1f, 1f, 1f, 1f), 0.2f);
		// Starts at 1.8 s, after the 0.2 s fade-in, so the sprite fades out between 1.8 s and 2.0
		// s and then the bumper clip and its sound start.
		DOTween.To(() => rend.color, delegate(Color x)
		{
			rend.color = x;
		}, new Color(1f, 1f, 1f, 0f), 0.2f).SetDelay(1.8f).OnComplete(delegate
		{
			JBKongIntro.GetComponentInChildren<GAFMovieClip>().play();
			AudioController.Play("jb_bumper_sfx_only");
		});
	}

	private void OnErrorVideo(VideoPlayer source, string message)
	{
		Debug.LogError("CANNOT PLAY MADAFAKA " + message);
	}

	private void ShowCNIntro(IGAFMovieClip clip)
	{
		Object.Destroy(JBKongIntro);
		videoQuad.gameObject.SetActive(value: true);
		CNIntro.gameObject.SetActive(value: true);
		CNIntro.started += OnVideoStarted;
		CNIntro.Play();
		// The screen is set to black at once and is lifted only when OnVideoStarted fires, so the
		// quad is never seen before the first video frame.
		FadeBlack.color = Color.black;
		// After a 4.8 s delay, the screen fades back to black over 0.2 s and then the fake ad is
		// shown.
		DOTween.To(() => FadeBlack.color, delegate(Color x)
		{
			FadeBlack.color = x;
		}, new Color(0f, 0f, 0f, 1f), 0.2f).SetEase(Ease.OutSine).OnComplete(ShowWatchPPG).SetDelay(4.8f);
	}

	private void OnVideoStarted(VideoPlayer source)
	{
		DOTween.To(() => FadeBlack.color, delegate(Color x)
		{
			FadeBlack.color = x;
		}, new Color(0f, 0f, 0f, 0f), 0.1f).SetDelay(0.1f).SetEase(Ease.OutSine);
	}

	private void ShowWatchPPG()
	{
		Object.Destroy(CNIntro);
		CNFakeAd.SetActive(value: true);
		// canGoOn becomes true only when the closer has finished sliding in, which happens 0.6 s
		// after this call.
		XToClose.DOMoveY(xToCloseY, 0.2f).SetDelay(0.4f).OnComplete(CanGoOn);
		DOTween.To(() => FadeBlack.color, delegate(Color x)
		{
			FadeBlack.color = x;
		}, new Color(0f, 0f, 0f, 0f), 0.3f).SetEase(Ease.OutSine).SetDelay(0.66f);
	}

	private void CanGoOn()
	{
		canGoOn = true;
	}

	private void HideWatchPPG()
	{
		DOTween.To(() => FadeBlack.color, delegate(Color x)
		{
			FadeBlack.color = x;
		}, new Color(0f, 0f, 0f, 1f), 0.3f).SetEase(Ease.InSine).OnComplete(OnFinish);
		XToClose.DOMoveY(xToCloseY + 200f, 0.2f);
	}

	private void Update()
	{
		if (canGoOn && Input.touchCount > 0)
		{
			// Clearing the flag first means that holding a touch across frames starts HideWatchPPG
			// only once.
			canGoOn = false;
			HideWatchPPG();
		}
	}

	private void OnFinish()
	{
		// The black page keeps the screen dark while Master initialises.
		Object.Destroy(CNFakeAd);
		Object.Destroy(gameObject);
		Kong.AddEvent("loading_ends", new Dictionary<string, object>
		{
			{
				"load_time_ms",
				GetStopwatch()
			},
			{
				"loading_type",
				"splash_finished"
			}
		});
		Master.MandatoryInitialize();
		UI.GetPage("black", true).Show();
	}

	/// <summary>
	/// Returns the milliseconds since the previous call (or since Start) and resets the mark. For
	/// example, with lastStop at 2.5 and Time.time at 10.0, it returns "7500".
	/// </summary>
	public static string GetStopwatch()
	{
		float previousStop = lastStop;
		lastStop = Time.time;
		return ((Time.time - previousStop) * 1000f).ToString();
	}
}
