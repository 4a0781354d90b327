/*
 * Holds localized strings keyed by text ID for one language. UpdateLanguage merges key,value lines
 * from a stream, splitting at the first comma only. It strips a surrounding pair of quotes and
 * turns doubled quotes into single ones, so values may themselves contain commas and quotes.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class LocalesData : ScriptableObject
{
    public SerializableDictionaryStrStr localeDictionary;
    public String curLanguage;

    public void UpdateLanguage(Stream stream)
    {
        // Disposing the StreamReader also closes the stream passed in, so callers must not reuse
        // it.
        using (var reader = new StreamReader(stream))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Lines with no comma are ignored entirely.
                if (!line.Contains(",")) continue;
                var tempsString = line.Split(new[] {','}, 2);
                var substringLenght = 0;
                try
                {
                    substringLenght = tempsString[1].Length - 2;
                }
                catch
                {
                    Debug.LogError(line);
                }

                // Drops the first and last characters when the value starts with a quote; "Say
                // ""hi""" becomes Say "hi" after the replace below.
                if (substringLenght > 0 && tempsString[1][0] == '"')
                    tempsString[1] = tempsString[1].Substring(1, substringLenght);

                tempsString[1] = tempsString[1].Replace("\"\"", "\"");

                // Later lines with the same key overwrite earlier ones, so loading a second file
                // patches the first.
                if (!localeDictionary.ContainsKey(tempsString[0]))
                    localeDictionary.Add(tempsString[0], tempsString[1]);
                else
                    localeDictionary[tempsString[0]] = tempsString[1];
            }
        }

        Debug.Log(name + " isUpdate");
    }
}

[Serializable]
public class SerializableDictionaryStrStr : SerializableDictionary<string, string>
{
}
