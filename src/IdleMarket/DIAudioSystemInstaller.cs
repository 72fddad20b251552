/*
 * Registers the AudioSystem assigned in the inspector with the Zenject container, so every
 * injection of AudioSystem gets that same scene instance.
 */
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zaltanix.Core.Game.Audio.Model;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Audio.View;
using Zaltanix.IdleMarket;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket
{
    public class DIAudioSystemInstaller : MonoInstaller
    {
        public AudioSystem audioSystem;

        public override void InstallBindings()
        {
            Container.Bind<AudioSystem>().FromInstance(audioSystem).AsCached();
        }
    }
}
