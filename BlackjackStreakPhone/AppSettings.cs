/*
 * Reads and writes the app's saved options in IsolatedStorageSettings.ApplicationSettings, which
 * every AppSettings instance shares, so callers create a new instance wherever they need one. Each
 * property reads through GetValueOrDefault and falls back to its constant when the key is absent.
 * Each property writes through AddOrUpdateValue and calls Save only when that method reports a
 * change.
 */
using System;
using System.IO.IsolatedStorage;

namespace BlackjackStreakPhone
{
    public class AppSettings
    {
        private const string ShowTutorialAtStartupKeyName = "ShowTutorialAtStartup";
        private const bool ShowTutorialAtStartupDefault = false;

        private const string IsOOBEKeyName = "IsOOBE";
        private const bool IsOOBEDefault = true;

        private const string ShareLocationDataKeyName = "ShareLocationData";
        private const bool ShareLocationDataDefault = false;

        private const string SettingsExplicitlySetKeyName = "SettingsExplicitlySet";
        private const bool SettingsExplicitlySetDefault = false;

        private const string NicknameKeyName = "Nickname";
        private const string NicknameDefault = "";

        public static readonly string BaseURI = "http://game-service.example:88/";

        // Get the isolated storage settings object
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        /// <summary>
        /// Returns true when the key was added or its stored value was replaced, and the property
        /// setters use this result to decide whether to save.
        /// </summary>
        public bool AddOrUpdateValue(string Key, Object value)
        {
            bool valueChanged = false;

            // If the key exists
            if (settings.Contains(Key))
            {
                // If the value has changed
                if (settings[Key] != value)
                {
                    // Store the new value
                    settings[Key] = value;
                    valueChanged = true;
                }
            }
            // Otherwise create the key.
            else
            {
                settings.Add(Key, value);
                valueChanged = true;
            }

            return valueChanged;
        }

        /// <summary>
        /// The stored object is cast to T, so a key that holds a value of another type throws
        /// InvalidCastException instead of returning the default.
        /// </summary>
        public T GetValueOrDefault<T>(string Key, T defaultValue)
        {
            T value;

            // If the key exists, retrieve the value.
            if (settings.Contains(Key))
            {
                value = (T)settings[Key];
            }
            // Otherwise, use the default value.
            else
            {
                value = defaultValue;
            }

            return value;
        }

        /// <summary>
        /// Writes the current settings to isolated storage right away.
        /// </summary>
        public void Save()
        {
            settings.Save();
        }

        /// <summary>
        /// TutorialPage reads this to preset its check box and writes it from that box on dismiss.
        /// </summary>
        public bool ShowTutorialAtStartup
        {
            get
            {
                return GetValueOrDefault<bool>(ShowTutorialAtStartupKeyName, ShowTutorialAtStartupDefault);
            }
            set
            {
                if (AddOrUpdateValue(ShowTutorialAtStartupKeyName, value))
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// Defaults to true until a value is stored, and TutorialPage stores false when its dismiss
        /// button is pressed.
        /// </summary>
        public bool IsOOBE
        {
            get
            {
                return GetValueOrDefault<bool>(IsOOBEKeyName, IsOOBEDefault);
            }
            set
            {
                if (AddOrUpdateValue(IsOOBEKeyName, value))
                {
                    Save();
                }
            }
        }

        /// <summary>
        /// At launch, location services are started only when this is true.
        /// </summary>
        public bool ShareLocationData
        {
            get
            {
                return GetValueOrDefault<bool>(ShareLocationDataKeyName, ShareLocationDataDefault);
            }
            set
            {
                if (AddOrUpdateValue(ShareLocationDataKeyName, value))
                {
                    Save();
                }
            }
        }

        public bool SettingsExplicitlySet
        {
            get
            {
                return GetValueOrDefault<bool>(SettingsExplicitlySetKeyName, SettingsExplicitlySetDefault);
            }
            set
            {
                if (AddOrUpdateValue(SettingsExplicitlySetKeyName, value))
                {
                    Save();
                }
            }
        }
 
        /// <summary>
        /// AggregateScoreView and HighScoreListViewOnline compare entry nicknames with this value
        /// to highlight the local player's rows.
        /// </summary>
        public string Nickname
        {
            get
            {
                return GetValueOrDefault<string>(NicknameKeyName, NicknameDefault);
            }
            set
            {
                if (AddOrUpdateValue(NicknameKeyName, value))
                {
                    Save();
                }
            }
        }
    }
}
