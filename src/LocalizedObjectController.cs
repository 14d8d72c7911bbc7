/*
 * Shows only the GameObject mapped to the current language in a LanguageOption-keyed serializable
 * dictionary and hides the others. It subscribes in Awake, does the first refresh in Start and
 * unsubscribes in OnDestroy.
 */
using System;
using UnityEngine;

public class LocalizedObjectController : MonoBehaviour
{
    [Serializable]
    public class LocalizedGameObjects : com.spacepuppy.Collections.SerializableDictionaryBase<LanguageOption, GameObject> { }

    [SerializeField]
    private LocalizedGameObjects localizedGameObjects;

    void Awake()
    {
        Language.onLanguageChange += languageChangeHandler;
    }

    void OnDestroy()
    {
        Language.onLanguageChange -= languageChangeHandler;
    }

    void Start()
    {
        languageChangeHandler();
    }

    private void languageChangeHandler()
    {
        // If the current language has no entry, the English entry is shown instead. If English is
        // missing too, every mapped object is hidden.
        if (!localizedGameObjects.ContainsKey(Language.languageOption)){
            foreach (var entry in localizedGameObjects)
            {
                entry.Value.SetActive(entry.Key == LanguageOption.English);
            }
        }
        else
        {
            foreach (var entry in localizedGameObjects)
            {
                entry.Value.SetActive(entry.Key == Language.languageOption);
            }
        }
    }
}
