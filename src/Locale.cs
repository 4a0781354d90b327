/*
 * Fills placeholders in a translated template. Concat first swaps a known key for its translation
 * and splits the text into bracketed plural groups and plain segments. Plural groups get the word
 * form that matches a number, and plain segments take %s (text) or %d (integer) parameters in
 * order. The pieces are then joined, and any parameters still unused go into the remaining
 * placeholders. Passing an explicit null parameter array instead only translates the key and
 * strips its placeholders.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using LitJson;

/// <summary>
/// Locale use-case. Input parameters are language slug and string.
/// </summary>
public class Locale : MonoBehaviour
{
    public static JsonData data;

    /// <summary>
    /// Generates localized string
    /// </summary>
    /// <param name="text">input text</param>
    /// <param name="p">dynamic parameters</param>
    /// <returns></returns>
    public static string Concat(string text, params string[] p)
    {
        if (p != null)
        {
            if (Lang.localeDictionary.ContainsKey(text))
            {
                text = Lang.localeDictionary[text];
            }

            // The capture group keeps the bracketed text as its own array element; because .* is
            // greedy, everything from the first '[' to the last ']' forms one element. For
            // example, "You have [%d coin|%d coins|%d coins] now" splits into "You have ", the
            // bracket part and " now".
            string[] separatedWords = Regex.Split(text, @"(\[.*\])");
            int pc = 0;
            for (int i = 0; i < separatedWords.Length; i++)
            {
                string word = separatedWords[i];
                if (word.IndexOf('[') == 0)
                {
                    int resultI;
                    // Strips the surrounding brackets; the '|' split must then yield three forms,
                    // since index 2 is always reachable.
                    word = word.Substring(1, word.Length - 2);
                    string[] SubInfo = word.Split('|');

                    string toInsert = p[pc];
                    pc++;
                    if (int.TryParse(toInsert, out resultI))
                    {
                        int bufI;
                        // The form index comes from the last digit, and 11 to 19 always use form
                        // 2. So 21 gives 21 % 10 = 1 and form 0, 23 gives form 1, and 12 gives
                        // form 2. Likewise 5, 0 and a negative such as -1 (remainder -1) all take
                        // form 2. Only the first %d in the chosen form is replaced; a non-integer
                        // parameter is still consumed but leaves the group unchanged.
                        switch (resultI % 10)
                        {
                            case 1:
                                bufI = (resultI >= 11 && resultI <= 19) ? 2 : 0;
                                int fieldS = SubInfo[bufI].IndexOf("%d");
                                separatedWords[i] = SubInfo[bufI].Remove(fieldS, 2);
                                separatedWords[i] = separatedWords[i].Insert(fieldS, toInsert);
                                break;
                            case 2:
                                bufI = (resultI >= 11 && resultI <= 19) ? 2 : 1;
                                int fieldM = SubInfo[bufI].IndexOf("%d");
                                separatedWords[i] = SubInfo[bufI].Remove(fieldM, 2);
                                separatedWords[i] = separatedWords[i].Insert(fieldM, toInsert);
                                break;
                            case 3:
                                bufI = (resultI >= 11 && resultI <= 19) ? 2 : 1;
                                int fieldM2 = SubInfo[bufI].IndexOf("%d");
                                separatedWords[i] = SubInfo[bufI].Remove(fieldM2, 2);
                                separatedWords[i] = separatedWords[i].Insert(fieldM2, toInsert);
                                break;
                            case 4:
                                bufI = (resultI >= 11 && resultI <= 19) ? 2 : 1;
                                int fieldM3 = SubInfo[bufI].IndexOf("%d");
                                separatedWords[i] = SubInfo[bufI].Remove(fieldM3, 2);
                                separatedWords[i] = separatedWords[i].Insert(fieldM3, toInsert);
                                break;
                            default:
                                int fieldF = SubInfo[2].IndexOf("%d");
                                separatedWords[i] = SubInfo[2].Remove(fieldF, 2);
                                separatedWords[i] = separatedWords[i].Insert(fieldF, toInsert);
                                break;
                        }
                    }
                }
                else
                {
                    // Parameters are taken in order while this segment still holds a placeholder,
                    // so one segment can consume several. The loop stops at the first segment
                    // without one, leaving later parameters for later segments.
                    while (pc < p.Length)
                    {
                        if (separatedWords[i].Contains("%s") || separatedWords[i].Contains("%d"))
                        {
                            string toInsert = p[pc];
                            pc++;

                            int r;
                            // A value that parses as an integer goes to the first %d, anything
                            // else to the first %s; for example, parameters "Bob" and "3" on "%s
                            // has %d" give "Bob has 3".
                            if (!int.TryParse(toInsert, out r))
                            {
                                if (separatedWords[i].Contains("%s"))
                                {
                                    int field = separatedWords[i].IndexOf("%s");
                                    separatedWords[i] = separatedWords[i].Remove(field, 2);
                                    separatedWords[i] = separatedWords[i].Insert(field, toInsert);
                                }
                            }
                            if (int.TryParse(toInsert, out r))
                            {
                                if (separatedWords[i].Contains("%d"))
                                {
                                    int field = separatedWords[i].IndexOf("%d");
                                    separatedWords[i] = separatedWords[i].Remove(field, 2);
                                    separatedWords[i] = separatedWords[i].Insert(field, toInsert);
                                }
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            string res = string.Empty;
            foreach (string s in separatedWords)
            {
                res += s;
            }

            //check that all params were inserted
            for (int i = pc; i < p.Length; i++)
            {
                var field = res.IndexOf("%d");
                if (field > 0)
                {
                    res = res.Remove(field, 2);
                    res = res.Insert(field, p[i]);
                }

                field = res.IndexOf("%s");
                if (field > 0)
                {
                    res = res.Remove(field, 2);
                    res = res.Insert(field, p[i]);
                }
            }
            return res;
        }
        else
        {
            // Here p is null only when null is passed explicitly, since calling Concat with no
            // extra arguments yields an empty array and takes the branch above.
            if (Lang.localeDictionary.ContainsKey(text))
            {
                // The translated text has every %s and %d removed and its surrounding spaces
                // trimmed; an unknown key is returned unchanged.
                string res = Lang.localeDictionary[text];
                res = res.Replace("%s", string.Empty);
                res = res.Replace("%d", string.Empty);
                res = res.Trim(new char[] { ' ' });
                return res;
            }
            else
            {
                return text;
            }

        }

    }
}
