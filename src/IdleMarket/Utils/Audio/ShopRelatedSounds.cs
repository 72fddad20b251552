/*
 * Switches the shared AmbientSound to the clip set configured for a shop type, and starts or stops
 * it. Play hands over that setup's clip list, turns the object on and re-arms the next sound. Stop
 * clears isPlaying and deactivates the object.
 */
using System;
using System.Collections.Generic;
using Zaltanix.IdleMarket.UI;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Zaltanix.IdleMarket.Utils.Audio
{
    public class ShopRelatedSounds : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private AmbientSound _ambientSound;
        
        [Header("Setup")]
        [SerializeField] private SoundsPerShop[] _soundsPerShop;

        public void Play(ShopType shopType)
        {
            SoundsPerShop setup = FindSetup(shopType);
            
            // This assigns a reference to the list rather than a copy, so later edits to the
            // setup's list change what AmbientSound picks from.
            _ambientSound.clips = setup.clips;
            _ambientSound.isPlaying = true;
            _ambientSound.gameObject.SetActive(true);
            _ambientSound.PrepareNextSound();
        }

        public void Stop()
        {
            _ambientSound.isPlaying = false;
            _ambientSound.gameObject.SetActive(false);
        }
        
        private SoundsPerShop FindSetup(ShopType shopType)
        {
            foreach (SoundsPerShop shopSetup in _soundsPerShop)
            {
                if (shopSetup.shopType == shopType)
                {
                    return shopSetup;
                }
            }

            // A shop type with no match falls back to the first entry, so the array must contain
            // at least one setup.
            return _soundsPerShop[0];
        }
        
        [Serializable]
        public struct SoundsPerShop
        {
            public ShopType shopType;
            [SerializeField, AssetList(Path = "_Audio/Sound/Ambient", AutoPopulate = false)] 
            public List<AudioClip> clips;
        }
    }
}
