/*
 * Defines the serializable types of the localization tree (categories of entries with automatic
 * and human text, wrappers carrying a language and indices, rows for the cloud table) and the
 * parser for saved localization files. A file's text is split into lines and short lines are
 * dropped. PharseForLocalizationBranch then walks the remaining lines: a line starting with '['
 * opens the next category, and any other line starts an entry. Its name is the text before the
 * first '=', and its text is what follows that '=' plus each following line that has no '=' and
 * does not start with '['.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using BigOS.GoogleFairy;

namespace BigOS.Localization
{
    #region LocTrees_Viusal

    [Serializable]
    public class Category
    {
        public string name;
    }

    [Serializable]
    public class EntryList
    {
        public string name;
        public List<CurrentEntry> currentEntries;
    }

    [Serializable]
    public class CurrentEntryWrapper
    {
        public string language;
        public int categoryIndex;
        public int entryIndex;
        public CurrentEntry currentEntry;
    }

    [Serializable]
    public class CurrentEntry
    {
        [HideInInspector] public bool foldout;

        public string name;

        [TextArea]
        [SerializeField] public string autoTranslation;
        [TextArea]
        [SerializeField] public string humanTranslation;

        public bool disableForHumanTranslation = false;

        public CurrentEntry()
        {
        }

        /// <summary>
        /// Expects at least one '='; the text is everything after the first, and a line with none
        /// fails at index 1.
        /// </summary>
        public CurrentEntry(string locString)
        {
            // The count of 2 splits only at the first '=', so "title = a=b" gives the name "title"
            // and the text "a=b".
            var splittedString = locString.Split('=', 2);

            if (splittedString.Length != 2)
            {
                Debug.LogError(locString + " string entry in wrong format");
            }

            name = splittedString[0].Trim();
            autoTranslation = splittedString[1].Trim();
        }

        public void DefineValue(string value, string sourceContent, string log = "auto")
        {
            autoTranslation = value;
        }

        /// <summary>
        /// A non-empty human translation takes precedence; otherwise the automatic text is
        /// returned, which may be null.
        /// </summary>
        public string GetString()
        {
            if (string.IsNullOrEmpty(humanTranslation))
            {
                return autoTranslation;
            }

            return humanTranslation;
        }
    }

    [Serializable]
    public class LocalizationCloudEntry
    {
        public string Category;

        public string Name;

        public string Source;
    }

    #endregion LocTrees_Viusal

    public static class LocalizationUtils
    {
        /// <summary>
        /// Category names come from categoryOriginals by position, not from the bracketed text, so
        /// more category lines than originals throws. The out list is always replaced, never
        /// appended to.
        /// </summary>
        public static void PharseForLocalizationBranch(List<string> source, out List<EntryList> category, List<EntryList> categoryOriginals)
        {
            category = new List<EntryList>();
            EntryList tempEntryList = new EntryList();
            int currentCategory = -1;

            for (int i = 0; i < source.Count;)
            {
                // Lines under 2 characters are skipped, which includes a lone "\r" left by
                // splitting CRLF text on '\n'.
                if (source[i].Length < 2)
                {
                    i++;
                    continue;
                }

                if (IsThisCategory(source[i]))// by [] in front
                {
                    currentCategory++;
                    tempEntryList = new EntryList();
                    tempEntryList.currentEntries = new List<CurrentEntry>();
                    tempEntryList.name = categoryOriginals[currentCategory].name;
                    i++;
                    Debug.Log(tempEntryList.name);
                    category.Add(tempEntryList);
                }
                else// its an entry
                {
                    string entryName;

                    // GetEnumAndValue moves i past the entry and its continuation lines, so this
                    // branch does not increment i itself.
                    List<string> enumAndValue = GetEnumAndValue(ref i, source, out entryName);

                    CurrentEntry currentEntry = new CurrentEntry();

                    currentEntry.name = entryName;

                    Debug.Log(entryName + "///" + enumAndValue[0]);

                    StringUtils.DeleteSpaceAndReturnInFrontandBack(ref currentEntry.name, entryName);
                    // Each piece gets a "\n" prefix, so ["Hi", "there"] becomes "\nHi\nthere"
                    // before the trim call.
                    currentEntry.autoTranslation = StringFromStringList(enumAndValue);
                    StringUtils.DeleteSpaceAndReturnInFrontandBack(ref currentEntry.autoTranslation, enumAndValue[0]);

                    tempEntryList.currentEntries.Add(currentEntry);
                }
            }
        }

        public static bool IsThisCategory(string checkedString)
        {
            if (checkedString[0] == '[')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the text after the first '=' on line i, followed by each later line up to the
        /// next line with '=' or a leading '['. i is left on that stopping line, or at Count at the
        /// end of the list. A blank or whitespace name becomes "".
        /// </summary>
        public static List<string> GetEnumAndValue(ref int i, List<string> sourceList, out string entryName)
        {
            List<string> result = new List<string>();

            var locValue = GetStringAfterChar('=', sourceList[i]);

            result.Add(locValue);

            entryName = GetStringBeforeChar('=', sourceList[i]);

            if (string.IsNullOrWhiteSpace(entryName))
            {
                entryName = "";
            }

            for (;;)
            {
                i++;

                if (i < sourceList.Count)
                {
                    // && binds tighter than ||, so the length check guards only the '[' test.
                    if (DoesThisStringContainChar('=', sourceList[i]) || sourceList[i].Length > 0 && sourceList[i][0] == '[' /*marker for category*/)
                    {
                        break;
                    }
                    else
                    {
                        result.Add(sourceList[i]);
                    }
                }

                if (i < sourceList.Count)
                {
                    continue;
                }
                else
                {
                    break;
                }
            }

            return result;
        }

        public static bool DoesThisStringContainChar(char searchedChar, string searchedString)
        {
            if (searchedString.Contains(searchedChar))
            {
                return true;
            }

            return false;
        }

        public static string GetStringBeforeChar(char searchedChar, string testString)
        {
            if (!testString.Contains(searchedChar))
            {
                Debug.LogError("\"" + testString + "\"" + "does not contain " + searchedChar.ToString());
                return "";
            }

            return testString.Substring(0, testString.IndexOf(searchedChar));
        }

        /// <summary>
        /// With no '=' IndexOf gives -1 and the whole string is returned. "a=b" gives "b", and "a="
        /// gives "" with a warning.
        /// </summary>
        public static string GetStringAfterChar(char searchedChar, string testString)
        {
            var charIndex = testString.IndexOf(searchedChar);

            Debug.Log(testString);

            var length = testString.Length - (charIndex + 1);

            if (length == 0)
            {
                Debug.LogWarning("entry empty: " + testString);
                return "";
            }

            return testString.Substring(charIndex + 1, length);
        }

        /// <summary>
        /// A null separator array splits on any whitespace, so "a b\tc" becomes "abc".
        /// </summary>
        public static string RemoveWhitespace(this string str)
        {
            return string.Join("", str.Split((string[])null, StringSplitOptions.RemoveEmptyEntries));
        }

        public static void RemoveWhiteSpaceFromList()
        {
        }

        public static List<string> GetRawStringListFromLocFile(TextAsset asset)
        {
            Debug.Log("text length = " + asset.text.Length);

            // The split is only on '\n', so lines from CRLF text keep a trailing '\r'.
            return asset.text.Split('\n').ToList();
        }

        public static List<string> GetStringListFromSting(string rawString)
        {
            Debug.Log("text length = " + rawString.Length);

            return rawString.Split('\n').ToList();
        }

        public static string StringFromStringArray(string[] stringArr)
        {
            string returnString = "";

            foreach (var item in stringArr)
            {
                // Each item gets a leading "\n", so ["a", "b"] gives "\na\nb" and an empty array
                // gives "".
                returnString += "\n" + item;
            }

            return returnString;
        }

        public static string StringFromStringList(List<string> stringList)
        {
            string returnString = "";

            foreach (var item in stringList)
            {
                returnString += "\n" + item;
            }

            return returnString;
        }

        public static void RemoveEmptyEntriesInStringList(ref List<string> stringList)
        {
            for (int i = stringList.Count - 1; i >= 0; i--)
            {
                if (IsEmpty(stringList[i]))
                {
                    // Remove takes the first equal string rather than index i, but every equal
                    // string is also under 2 characters, so the resulting list is the same.
                    stringList.Remove(stringList[i]);
                }
            }
        }

        /// <summary>
        /// Anything shorter than 2 characters counts as empty, including a single-character line.
        /// </summary>
        public static bool IsEmpty(string source)
        {
            if (source.Length < 2)
            {
                return true;
            }
            return false;
        }

        public static void PharseForLocalizationBranch(List<string> source, ref List<EntryList> category)
        {
            for (int i = 0; i < source.Count; /*increment in special cases*/)
            {
                { 
                    string entryName;

                    GetEnumAndValue(ref i, source, out entryName);
                }
            }
        }
    }
}
