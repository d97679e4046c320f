/*
 * A string-to-string dictionary type that Unity can serialize through SerializableDictionary's
 * lists.
 */
using UnityEngine;


[System.Serializable]
public class SaveDictionnary : SerializableDictionary<string, string>
{ }
