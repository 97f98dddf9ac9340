/*
 * Translates string keys for a current locale that can be read or set.
 */
using UnityEngine;

namespace UnityCore.Service.Translation
{
    public interface ITranslationService : ISharedService
    {
        string CurrentLocale { get; set; }
        string Translate(string key);
    }
}
