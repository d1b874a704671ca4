/*
 * Fades a full-screen Image by playing a serialized UniversalAnimator forward to cover the screen
 * and rewinding it to reveal. Both fades share one CancellationTokenSource. Starting either fade
 * cancels any running one, and finishing clears the source. The GameObject is inactive once
 * revealed, so the state properties treat an inactive object as transparent and not fading.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Anify;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.Fader
{
	public class Fader : SingletonMono<Fader>
	{
		[SerializeField, SerializeReference, SubclassSelector]
		UniversalAnimator animation;

		CancellationTokenSource cts;
		Image _image;

		public Image Image
		{
			get
			{
				if (_image == null)
				{
					_image = GetComponentInChildren<Image>();
				}
				return _image;
			}
		}
		public bool IsFading
		{
			get
			{
				if (!gameObject.activeSelf) return false;

				// Without an animator, a fade counts as running while a token source exists.
				if (animation != null) return animation.IsPlaying();

				return cts != null;
			}
		}
		public bool IsOpaque
		{
			get
			{
				return gameObject.activeSelf && Image.color.a >= 1;
			}
		}
		public bool IsTransparent
		{
			get
			{
				return !gameObject.activeSelf || Image.color.a <= 0;
			}
		}
		public bool IsVisible
		{
			get
			{
				if (gameObject.activeSelf && Image.color.a > 0) return true;

				return false;
			}
		}

		void Start()
		{
			RevealScreen(true);
		}
		void OnDestroy()
		{
			ClearToken();
		}

		public async UniTask FadeIn()
		{
			var ct = GenerateToken();

			gameObject.SetActive(true);
			await animation.PlayAsync(ct);

			ClearToken();
		}
		public async UniTask FadeOut()
		{
			var ct = GenerateToken();

			await animation.RewindAsync(ct);

			ClearToken();
			// Unity reports a destroyed object as null, and it can be destroyed during the await.
			if (gameObject != null)
			{
				gameObject.SetActive(false);
			}
		}
		public Fader CoverScreen(bool forceAtEnd = false)
		{
			if (forceAtEnd)
			{
				animation.SetFull();
				gameObject.SetActive(true);
			}
			else
			{
				// Not awaited: the fade keeps running while this returns for chaining.
				FadeIn();
			}
			return this;
		}
		public Fader RevealScreen(bool forceAtEnd = false)
		{
			if (forceAtEnd)
			{
				animation.Reset();
				gameObject.SetActive(false);
			}
			else
			{
				FadeOut();
			}
			return this;
		}

		void ClearToken()
		{
			if (cts != null)
			{
				cts.Cancel();
				cts.Dispose();
				cts = null;
			}
		}
		CancellationToken GenerateToken()
		{
			// Cancels any fade still running before its source is replaced.
			ClearToken();
			cts = new CancellationTokenSource();

			cts.RegisterRaiseCancelOnDestroy(this);
			return cts.Token;
		}
	}
}
