/*
 * Plays random clips from a list at random intervals and volumes through the required AudioSource.
 * Start arms the first clip. Update counts the timer down, and each time it expires it plays the
 * armed clip and arms the next one. The wait before the next clip also includes the length of the
 * clip just played. isPlaying gates the whole cycle and can be switched from outside.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Zaltanix.IdleMarket.Utils.Audio
{
    [RequireComponent(typeof(AudioSource))]
    public class AmbientSound : MonoBehaviour
    {
        [SerializeField] private bool _loop;
        [SerializeField] private bool _autoStart = true;
        [SerializeField, MinMaxSlider(0, 60, true)] private Vector2 _delay;
        [SerializeField, MinMaxSlider(0, 1, true)] private Vector2 _volume;
        [SerializeField, AssetList(Path = "_Audio/Sound/Ambient", AutoPopulate = false)] 
        public List<AudioClip> clips;

        private AudioSource _source;

        private float _timeSinceLastSound;
        private AudioClip _nextSound;
        private float _volumeNextSound;
        [SerializeField, ReadOnly] private float _timeForNextSound;
        [ReadOnly] public bool isPlaying;

        private void Start()
        {
            _source = GetComponent<AudioSource>();
            _source.loop = _loop;
            _source.dopplerLevel = 0;

            if (_autoStart && clips.Count > 0)
            {
                isPlaying = true;
                PrepareNextSound();
            }
        }

        private void Update()
        {
            if (!isPlaying)
            {
                return;
            }
            
            if (clips.Count < 1)
            {
                return;
            }

            _timeForNextSound -= Time.deltaTime;
            if (_timeForNextSound <= 0)
            {
                PlaySound(_nextSound, _volumeNextSound);
                PrepareNextSound();
            }
        }

        public void PlaySound(AudioClip sound, float volume)
        {
            _source.clip = sound;
            _source.volume = volume;

            if (_loop)
            {
                _source.loop = true;
                _source.Play();
                return;
            }

            _source.PlayOneShot(sound);
        }

        public void PrepareNextSound()
        {
            _timeSinceLastSound = 0;

            // At this point _nextSound is still the clip that was just played. For example, a
            // delay range of (2,8) might give 5 s; if that clip is 3 s long, the wait becomes 8 s.
            // On the first call from Start, _nextSound is null and only the delay counts.
            _timeForNextSound = Random.Range(_delay.x, _delay.y);
            if (_nextSound != null)
            {
                _timeForNextSound += _nextSound.length;
            }
            _volumeNextSound = Random.Range(_volume.x, _volume.y);

            // Random.Range with ints excludes its maximum, so every index from 0 to Count-1 can be
            // picked. An empty list would throw here, which Start guards against by checking
            // Count.
            _nextSound = clips[Random.Range(0, clips.Count)];
        }
    }
}
