namespace Zaltanix.Core.Game.Audio.Model
{
    /// <summary>The state of one sound category: its volume, its fade and whether it is muted.</summary>
    public class AudioCategoryModel
    {
        public readonly AudioSystem.ECategory category;
        public float volume = 1f;
        public float targetVolume = 1f;
        public float fadeSpeed;
        public bool mute;

        public AudioCategoryModel(AudioSystem.ECategory category)
        {
            this.category = category;
        }
    }
}
