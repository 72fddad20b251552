/*
 * Wraps one AudioSource for a category. It plays one-shot clips unless the category model is
 * muted, and each UpdateFade call moves the source's volume toward the model's target at the
 * model's fade rate.
 */
using UnityEngine;
using Zaltanix.Core.Game.Audio.Model;

namespace Zaltanix.Core.Game.Audio.View
{
    /// <summary>The audio source that plays one category's clips at the category's volume.</summary>
    public class AudioChannelView : MonoBehaviour
    {
        private AudioSource _source;

        public AudioCategoryModel Model { get; private set; }

        public void Initialize(AudioCategoryModel model, AudioSource source)
        {
            Model = model;
            _source = source;
            // Starts the source at the model's current volume.
            _source.volume = model.volume;
        }

        public void Play(AudioClip clip)
        {
            if (Model.mute)
            {
                return;
            }

            _source.PlayOneShot(clip);
        }

        public void FadeTo(float volume, float duration)
        {
            Model.targetVolume = volume;
            if (duration <= 0f)
            {
                Model.volume = volume;
                _source.volume = volume;
                return;
            }

            // The rate is volume per second: fading from 1 to 0.25 over 3 seconds gives 0.25 per
            // second.
            Model.fadeSpeed = Mathf.Abs(volume - Model.volume) / duration;
        }

        public void UpdateFade(float deltaTime)
        {
            if (Model.volume == Model.targetVolume)
            {
                return;
            }

            // MoveTowards stops exactly on the target, so the equality check above ends the fade.
            Model.volume = Mathf.MoveTowards(Model.volume, Model.targetVolume, Model.fadeSpeed * deltaTime);
            _source.volume = Model.volume;
        }
    }
}
