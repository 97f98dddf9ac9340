/*
 * Loads a JSON text asset of translations, keyed by text key and then by locale code, and
 * translates keys into the current locale. Initialize must run before Translate. It parses the
 * asset, unloads unused assets and picks the locale from the device. On release builds it then
 * drops every locale except en-US and the chosen one. Translate falls back first to en-US and then
 * to the key itself, logging an error whenever the current locale's text is missing.
 */
using System.Collections.Generic;
using System.Linq;
using gs;
using gs.log;
using Newtonsoft.Json;
using UnityCore.Service.Asset;
using UnityEngine;

namespace UnityCore.Service.Translation
{
    public class TranslationService : ITranslationService, ISharedService
    {
        /// <summary>
        /// Stored alongside the locale codes inside an entry; GetLanguages leaves it out of the
        /// language list.
        /// </summary>
        private const string KEY_ID = "langid";
        private const string CONFIG_PATH = "TextConfig";
        private const string DEFAULT_LANGUAGE = "en-US";
        private gs.log.Logger logger;
        
        private Dictionary<string, Dictionary<string, string>> translations;

        public TranslationService()
        {
            logger = GlobalState.GetLogger(GetType());
        }

        public string CurrentLocale { get; set; }

        public void Initialize()
        {
            TextAsset config = GlobalState.Get<IAssetService>().LoadAsset<TextAsset>(CONFIG_PATH);

            // Expected shape: {"hello": {"en-US": "Hello", "de-DE": "Hallo"}}.
            translations = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(config.text);
            // The reference is cleared before UnloadUnusedAssets so that the text asset counts as
            // unused.
            config = null;
            GlobalState.Get<IAssetService>().UnloadUnusedAssets();

            SetCurrentLocale();
        }

        public string Translate(string key)
        {
            // Example: for key "hello" with locale de-DE absent but en-US present, the result is
            // the en-US text and the log says it is missing for de-DE; an unknown key returns
            // "hello" itself.
            string translation = key;
            string error = string.Format("Translation key {0} is missing", key);
            if (translations.ContainsKey(key))
            {
                Dictionary<string, string> translationEntry = translations[key];
                if (translationEntry.ContainsKey(CurrentLocale))
                {
                    error = string.Empty;
                    translation = translationEntry[CurrentLocale];
                }
                else if (translationEntry.ContainsKey(DEFAULT_LANGUAGE))
                {
                    error = string.Format("Translation key {0} is missing for {1}", key, CurrentLocale);
                    translation = translationEntry[DEFAULT_LANGUAGE];
                }
            }

            // The error is emptied only when the current locale's text was found.
            if (error != string.Empty)
            {
                logger.Error(error);
            }

            return translation;
        }

        private List<string> GetLanguages()
        {
            // Languages are read from the first entry only, so the other entries are expected to
            // list the same locales; an empty dictionary makes Value null here.
            return translations.FirstOrDefault().Value.Keys.Where(key => key != KEY_ID).ToList();
        }

        private void SetCurrentLocale()
        {
            CurrentLocale = DEFAULT_LANGUAGE;
            // A device locale such as en_GB becomes en-GB to match the config's codes.
            string deviceLocale = gs.GS.Api.GetIdentifier("locale").Replace('_', '-');
            List<string> languages = GetLanguages();
            // An exact match wins. Otherwise the first configured locale with the same language
            // part is used; for example, device fr-CA picks fr-FR if it is listed. With no match,
            // the locale stays en-US.
            if (languages.Contains(deviceLocale))
            {
                CurrentLocale = deviceLocale;
            }
            else
            {
                string deviceLanguage = deviceLocale.Split('-')[0];
                foreach (string language in languages)
                {
                    string testingLanguage = language.Split('-')[0];
                    if (deviceLanguage == testingLanguage)
                    {
                        CurrentLocale = language;
                        break;
                    }
                }
            }
            DiscardUnusedTranslations();
        }

        private void DiscardUnusedTranslations()
        {
            // Only release builds discard locales. The keys are copied to a list so entries can be
            // removed while iterating.
            if (!UnityEngine.Debug.isDebugBuild)
            {
                foreach (string translationKey in translations.Keys)
                {
                    var languages = translations[translationKey].Keys.ToList();
                    foreach (string translationLang in languages)
                    {
                        if (translationLang != DEFAULT_LANGUAGE && translationLang != CurrentLocale)
                        {
                            translations[translationKey].Remove(translationLang);
                        }
                    }
                }
            }
        }
    }
}
