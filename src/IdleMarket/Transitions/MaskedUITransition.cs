/*
 * Shows and hides a full-screen RawImage by tweening a float parameter on its material between
 * hidden and shown values. Each transition supplies its own mask texture. Both methods return a
 * DOTween sequence that sets up the material, plays a sound, runs the tween and, when hiding,
 * deactivates the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.IdleMarket.Transitions
{
	public class MaskedUiTransition : MonoBehaviour
	{
		[Header("Setup")] public Transition inTransition;

		public Transition outTransition;

		[Header("References")] [SerializeField]
		private RawImage _image;

		[SerializeField] private AudioSource _audioSource;

		[SerializeField] private AudioClip _inSound;

		[SerializeField] private AudioClip _outSound;

		public bool IsVisible { get; private set; }

		/// <summary>
		/// TransitionOut(0) jumps to hidden and deactivates the object once the sequence plays; it
		/// also plays the out sound.
		/// </summary>
		public void Initialize()
		{
			IsVisible = false;
			TransitionOut(0);
		}

		public Sequence TransitionIn(float duration)
		{
			var sequence = DOTween.Sequence();
			var material = _image.material;

			// IsVisible flips at call time, before the sequence has played.
			IsVisible = true;
			sequence.AppendCallback(
				() =>
				{
					// The object is activated inside the first callback, so it stays inactive
					// until the sequence starts.
					gameObject.SetActive(true);

					_audioSource.PlayOneShot(_inSound);

					material.SetTexture(inTransition.textureName, inTransition.texture);
					material.SetFloat(inTransition.parameterName, inTransition.hiddenValue);
				}
			);

			sequence.Append(material.DOFloat(inTransition.shownValue, inTransition.parameterName, duration));
			return sequence;
		}

		public Sequence TransitionOut(float duration)
		{
			var sequence = DOTween.Sequence();
			var material = _image.material;

			sequence.AppendCallback(
				() =>
				{
					_audioSource.PlayOneShot(_outSound);

					material.SetTexture(outTransition.textureName, outTransition.texture);
					material.SetFloat(outTransition.parameterName, outTransition.shownValue);
				}
			);

			// The object is deactivated only after the tween reaches the hidden value.
			sequence.Append(material.DOFloat(outTransition.hiddenValue, outTransition.parameterName, duration));
			sequence.AppendCallback(
				() =>
				{
					gameObject.SetActive(false);
				}
			);

			// Set at call time, so IsVisible reads false while the image is still fading out.
			IsVisible = false;
			return sequence;
		}
	}
}
