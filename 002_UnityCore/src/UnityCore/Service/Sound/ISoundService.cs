/*
 * Sound service that plays, preloads and looks up sound effects and music, either from an
 * AudioClip or from an integer type id, and tracks mute and playback state.
 */
using UnityEngine;

namespace UnityCore.Service.Sound
{
    public interface ISoundService : ISharedService
    {
        bool SoundMuted { get; }
        bool MusicMuted { get; }
        bool MusicPlaying { get; }

        /// <summary>
        /// A count of the sounds now playing, not a flag.
        /// </summary>
        int SoundsPlaying { get; }

        void PlaySound(AudioClip clip);

        void PlaySound(int type);

        void PlayMusic(AudioClip clip, bool loop);

        void PlayMusic(int type, bool loop);
		
		void StopMusic();

        void RestartMusic();

        void PreloadSound(int type);

        void PreloadMusic(int type);

        AudioClip GetSoundByType(int type);

        AudioClip GetMusicByType(int type);
    }
}
