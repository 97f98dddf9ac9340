using System.Collections.Generic;
using UnityCore.Service.Asset;
using UnityCore.Service.Event;
using UnityEngine;

namespace UnityCore.Service.Sound
{
    /// <summary>
    /// Plays PlaySoundEvent and PlayMusicEvent clips on its own AudioSources, which survive scene
    /// loads. Types map to resources through the SoundDefinitions loaded into it; a type with
    /// several resources plays one of them at random.
    /// </summary>
    public class SoundService : ISoundService
    {
        private readonly Dictionary<int, string[]> resourcesByType = new Dictionary<int, string[]>();
        private readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();
        private readonly List<AudioSource> soundSources = new List<AudioSource>();

        private GameObject audioObject;
        private AudioSource musicSource;

        /// <summary>
        /// Read from the user's settings, so a change there applies to the next sound.
        /// </summary>
        public bool SoundMuted { get { return !GlobalState.Get<IUserStateService>().settings.sfxOn; } }

        public bool MusicMuted { get { return !GlobalState.Get<IUserStateService>().settings.musicOn; } }

        public bool MusicPlaying { get { return musicSource.isPlaying; } }

        public int SoundsPlaying { get { return soundSources.FindAll(source => source.isPlaying).Count; } }

        public void Initialize()
        {
            audioObject = new GameObject("SoundService");
            Object.DontDestroyOnLoad(audioObject);
            musicSource = audioObject.AddComponent<AudioSource>();

            IEventService eventService = GlobalState.Get<IEventService>();
            eventService.Persistent.AddEventHandler<PlaySoundEvent>(gameEvent => PlaySound(gameEvent.clip));
            eventService.Persistent.AddEventHandler<PlayMusicEvent>(gameEvent => PlayMusic(gameEvent.clip, gameEvent.loop));
        }

        /// <summary>
        /// A later definition of the same type replaces the earlier one.
        /// </summary>
        public void LoadSoundsFromDefinitions(List<SoundDefinition> definitions)
        {
            foreach (SoundDefinition definition in definitions)
            {
                resourcesByType[definition.Type] = definition.Resources;
            }
        }

        /// <summary>
        /// A null clip, as for a type without a definition, plays nothing.
        /// </summary>
        public void PlaySound(AudioClip clip)
        {
            if (clip == null || SoundMuted)
            {
                return;
            }

            AudioSource source = soundSources.Find(candidate => !candidate.isPlaying);
            if (source == null)
            {
                source = audioObject.AddComponent<AudioSource>();
                soundSources.Add(source);
            }

            source.clip = clip;
            source.Play();
        }

        public void PlaySound(int type)
        {
            PlaySound(GetSoundByType(type));
        }

        /// <summary>
        /// The clip is kept while muted, so RestartMusic can start it later. A clip that is already
        /// playing goes on without restarting.
        /// </summary>
        public void PlayMusic(AudioClip clip, bool loop)
        {
            if (clip == musicSource.clip && musicSource.isPlaying)
            {
                return;
            }

            musicSource.clip = clip;
            musicSource.loop = loop;
            RestartMusic();
        }

        public void PlayMusic(int type, bool loop)
        {
            PlayMusic(GetMusicByType(type), loop);
        }

        public void StopMusic()
        {
            musicSource.Stop();
        }

        /// <summary>
        /// Plays the current music from its start, unless music is muted.
        /// </summary>
        public void RestartMusic()
        {
            musicSource.Stop();
            if (musicSource.clip != null && !MusicMuted)
            {
                musicSource.Play();
            }
        }

        public void PreloadSound(int type)
        {
            LoadClips(type);
        }

        public void PreloadMusic(int type)
        {
            LoadClips(type);
        }

        /// <summary>
        /// Null when no definition has this type.
        /// </summary>
        public AudioClip GetSoundByType(int type)
        {
            string[] resources;
            if (!resourcesByType.TryGetValue(type, out resources) || resources.Length == 0)
            {
                return null;
            }

            return LoadClip(resources[Random.Range(0, resources.Length)]);
        }

        public AudioClip GetMusicByType(int type)
        {
            return GetSoundByType(type);
        }

        private void LoadClips(int type)
        {
            string[] resources;
            if (resourcesByType.TryGetValue(type, out resources))
            {
                foreach (string resource in resources)
                {
                    LoadClip(resource);
                }
            }
        }

        /// <summary>
        /// Each resource is loaded through the asset service once and then kept.
        /// </summary>
        private AudioClip LoadClip(string resource)
        {
            AudioClip clip;
            if (!clips.TryGetValue(resource, out clip))
            {
                clip = GlobalState.Get<IAssetService>().LoadAsset<AudioClip>(resource);
                clips.Add(resource, clip);
            }

            return clip;
        }
    }
}
