/*
 * Once global state is ready, loads the serialized sound definitions into the sound service, then
 * removes itself so loading happens once.
 */
using System.Collections.Generic;
using UnityCore;
using UnityCore.Service.Sound;
using UnityEngine;

public class TJSoundManager : UnityCore.UnityCoreBehaviour
{
	[SerializeField] List<SoundDefinition> definitions;

    void Start()
	{
        WhenGlobalStateIsReady(() => {
            var soundService = GlobalState.Get<ISoundService>() as SoundService;
            soundService.LoadSoundsFromDefinitions(definitions);
            Destroy(this);
        });
	}
}
