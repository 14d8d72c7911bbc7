/*
 * Serializable map from each language option to its text.
 */
using System;
using com.spacepuppy.Collections;
using UnityEngine;
[Serializable]
public class LocalizedString : SerializableDictionaryBase<LanguageOption, string>
{
}
