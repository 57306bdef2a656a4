/*
 * Holds one language's vocabulary as categories of entries and can rebuild them from a text file
 * on disk. The loader reads a .txt file named after associatedTextAsset, drops empty lines and
 * parses them against the parent tree's source categories. The getters then read by category and
 * entry index into the result.
 */
namespace BigOS.Localization
{
    using System.Collections.Generic;
    using System.IO;
    using System;
    using UnityEngine;
    using System.Linq;


    [CreateAssetMenu(fileName = "LanguageBranch", menuName = "BigOS/Localization/LanguageBranch", order = 1)]
    public class LanguageBranch : ScriptableObject
    {
        public TextAsset associatedTextAsset;
        public List<EntryList> categories;
        public LocalizationTree parent;


        /// <summary>
        /// Reads the file by the asset's name, not the asset's own text; if no file exists,
        /// categories are left unchanged.
        /// </summary>
        public void LoadFromTextFileMaybeDuringRuntimeInBuild()
        {
            var strings = GetStringListOfLanguage(associatedTextAsset.name);
            if (strings != null)
            {
                LocalizationUtils.RemoveEmptyEntriesInStringList(ref strings);

                // Parsing is shaped by parent.sourceBranch.categories, so parent must be set
                // before this runs.
                LocalizationUtils.PharseForLocalizationBranch(strings, out categories, parent.sourceBranch.categories);

                for (int j = 0; j < categories.Count; j++)
                {
                    var size1 = categories[j].currentEntries.Count();
                    for (int i = 0; i < size1; i++)
                    {
                        categories[j].currentEntries[i].name = categories[j].currentEntries[i].name;
                    }
                }
            }
        }


        public static string GetLocalizationFolder()
        {
            // Application.dataPath is the Assets folder in the editor and the data folder in a
            // player build.
            return Application.dataPath + "/Localization/Custom";
        }
        public static List<string> GetStringListOfLanguage(string filename)
        {
            var filePath = GetLocalizationFolder() + "/" + filename + ".txt";
            Debug.Log("reading file: " + filePath);
            if (File.Exists(filePath))
            {
                Debug.Log("file exists: " + filePath);
                return File.ReadAllLines(filePath).ToList();
            }
            // A null result tells the caller that the file is missing.
            return null;
        }

        /// <summary>
        /// Only checks that T is an enum; nothing is looked up or returned.
        /// </summary>
        public void GetString<T>(T cat, T entry)
                    where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
        }

        public string GetString(int cat, int entry)
        {
            // Both indexes are used as given, so an out-of-range category or entry throws.
            return categories[cat].currentEntries[entry].autoTranslation;
        }

        public List<string> GetStringListOfCategory(int cat)
        {
            var stringCon = new List<string>();
            foreach (var item in categories[cat].currentEntries)
            {
                stringCon.Add(item.name);
            }
            return stringCon;
        }

        /// <summary>
        /// Returns the translations in the same order as the names from GetStringListOfCategory.
        /// </summary>
        public List<string> GetStringListOfCategoryValues(int cat)
        {
            var stringCon = new List<string>();
            foreach (var item in categories[cat].currentEntries)
            {
                stringCon.Add(item.autoTranslation);
            }
            return stringCon;
        }
    }
}
