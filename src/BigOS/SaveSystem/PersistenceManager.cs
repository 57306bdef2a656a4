namespace BigOS.SaveSystem
{
    using UnityEngine;

    /// <summary>
    /// Saved settings, kept in PlayerPrefs under their keys.
    /// </summary>
    public static class PersistenceManager
    {
        public static int GetInt(string key)
        {
            return PlayerPrefs.GetInt(key);
        }

        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        /// <summary>
        /// Loads the value stored under the key; a value never stored keeps the one it has.
        /// </summary>
        public static void RegisterPers(ref PersBool pers)
        {
            pers.value = PlayerPrefs.GetInt(pers.key, pers.value ? 1 : 0) == 1;
        }

        public static void RegisterPers(ref PersFloat pers)
        {
            pers.value = PlayerPrefs.GetFloat(pers.key, pers.value);
        }
    }

    /// <summary>
    /// A saved bool: a change of value is stored under its key.
    /// </summary>
    public class PersBool
    {
        public string key;
        bool _value;

        public bool value
        {
            get { return _value; }
            set { _value = value; PlayerPrefs.SetInt(key, value ? 1 : 0); }
        }

        public PersBool(string key)
        {
            this.key = key;
        }
    }

    /// <summary>
    /// A saved float: a change of value is stored under its key.
    /// </summary>
    public class PersFloat
    {
        public string key;
        float _value;

        public float value
        {
            get { return _value; }
            set { _value = value; PlayerPrefs.SetFloat(key, value); }
        }

        public PersFloat(string key)
        {
            this.key = key;
        }
    }
}
