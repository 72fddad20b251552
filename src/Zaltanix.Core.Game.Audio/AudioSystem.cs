/*
 * Plays named clips through one channel per category. A category's GameObject, AudioSource and
 * model are created the first time that category is used. Play looks clips up by name alone, while
 * FindClip also requires the category. SetVolume only starts a fade on the channel, so
 * UpdateSystem must be called each frame with the frame's delta time to advance every channel. A
 * missing clip logs a warning instead of throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using Zaltanix.Core.Game.Audio.Model;
using Zaltanix.Core.Game.Audio.View;

namespace Zaltanix.Core.Game.Audio
{
    /// <summary>
    /// Plays the game's sounds by name. Each clip belongs to a category; each category plays on its
    /// own channel, whose volume can be faded and which can be muted.
    /// </summary>
    public class AudioSystem : MonoBehaviour
    {
        public enum ECategory
        {
            WORLD,
            AMBIENTE
        }

        [SerializeField] private List<AudioClipModel> _clips = new List<AudioClipModel>();

        private readonly Dictionary<ECategory, AudioChannelView> _channels = new Dictionary<ECategory, AudioChannelView>();

        public List<AudioClipModel> Clips => _clips;

        public void Play(string clipName)
        {
            // Find returns the first clip with this name, so a later clip with the same name in
            // another category is never played here.
            AudioClipModel clipModel = _clips.Find(c => c.name == clipName);
            if (clipModel == null)
            {
                Debug.LogWarning($"#Audio# No clip named {clipName}.");
                return;
            }

            GetChannel(clipModel.category).Play(clipModel.clip);
        }

        public AudioClip FindClip(string clipName, ECategory category)
        {
            AudioClipModel clipModel = _clips.Find(c => c.name == clipName && c.category == category);
            if (clipModel == null)
            {
                Debug.LogWarning($"#Audio# No {category} clip named {clipName}.");
                return null;
            }

            return clipModel.clip;
        }

        public bool IsMute(ECategory category)
        {
            // Asking for the mute state creates the category's channel if it has none yet.
            return GetChannel(category).Model.mute;
        }

        /// <summary>Fades the category's volume to volume over duration seconds.</summary>
        public void SetVolume(ECategory category, float volume, float duration)
        {
            GetChannel(category).FadeTo(volume, duration);
        }

        public void UpdateSystem(float deltaTime)
        {
            foreach (AudioChannelView channel in _channels.Values)
            {
                channel.UpdateFade(deltaTime);
            }
        }

        private AudioChannelView GetChannel(ECategory category)
        {
            if (!_channels.TryGetValue(category, out AudioChannelView channel))
            {
                // The channel object is a child of this object, so it is destroyed along with it.
                var channelObject = new GameObject("AudioChannel_" + category);
                channelObject.transform.SetParent(transform);
                channel = channelObject.AddComponent<AudioChannelView>();
                channel.Initialize(new AudioCategoryModel(category), channelObject.AddComponent<AudioSource>());
                _channels[category] = channel;
            }

            return channel;
        }
    }
}
