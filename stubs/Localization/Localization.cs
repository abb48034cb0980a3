// Stand-in for Unity's Localization package (UnityEngine.Localization and its .Settings,
// .Components, .Tables, .Events): one locale, English, whose string tables are the JSON files
// Assets/Localization/<table>.json, each an object of entry key to text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.Localization
{
    [Serializable]
    public struct LocaleIdentifier
    {
        [SerializeField] private string m_Code;

        public LocaleIdentifier(string code)
        {
            m_Code = code;
        }

        public string Code => m_Code;

        public override string ToString() => m_Code;
    }

    public class Locale : ScriptableObject
    {
        [SerializeField] private LocaleIdentifier m_Identifier;

        public LocaleIdentifier Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        public static Locale CreateLocale(string code)
        {
            Locale locale = CreateInstance<Locale>();
            locale.m_Identifier = new LocaleIdentifier(code);
            locale.name = code;
            return locale;
        }
    }

    [Serializable]
    public class LocalizedString
    {
        [SerializeField] private TableReference m_TableReference;
        [SerializeField] private TableEntryReference m_TableEntryReference;

        /// <summary>
        /// This is a plain event here. Adding a handler does not fetch and send the string as
        /// Unity's LocalizedString does, so callers must call RefreshString after subscribing, as
        /// LocalizeStringEvent does.
        /// </summary>
        public event Action<string> StringChanged;

        public LocalizedString()
        {
        }

        public LocalizedString(TableReference tableReference, TableEntryReference entryReference)
        {
            m_TableReference = tableReference;
            m_TableEntryReference = entryReference;
        }

        public TableReference TableReference
        {
            get { return m_TableReference; }
            set { m_TableReference = value; Changed(); }
        }

        public TableEntryReference TableEntryReference
        {
            get { return m_TableEntryReference; }
            set { m_TableEntryReference = value; Changed(); }
        }

        public bool IsEmpty => string.IsNullOrEmpty(m_TableReference.TableCollectionName) || string.IsNullOrEmpty(m_TableEntryReference.Key);

        public void SetReference(TableReference table, TableEntryReference entry)
        {
            m_TableReference = table;
            m_TableEntryReference = entry;
            Changed();
        }

        /// <summary>
        /// The text comes from the one JSON table of that name whatever the selected locale, unlike
        /// Unity, which reads the table of the selected locale.
        /// </summary>
        public string GetLocalizedString() => LocalizationSettings.StringDatabase.GetLocalizedString(m_TableReference, m_TableEntryReference);

        public AsyncOperationHandle<string> GetLocalizedStringAsync()
        {
            string text = GetLocalizedString();
            return new AsyncOperationHandle<string>(() => text);
        }

        public void RefreshString() => Changed();

        private void Changed()
        {
            if (!IsEmpty)
            {
                StringChanged?.Invoke(GetLocalizedString());
            }
        }
    }
}

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public struct TableReference
    {
        [SerializeField] private string m_TableCollectionName;

        public string TableCollectionName => m_TableCollectionName;

        public static implicit operator TableReference(string tableCollectionName) => new TableReference { m_TableCollectionName = tableCollectionName };

        public override string ToString() => m_TableCollectionName;
    }

    [Serializable]
    public struct TableEntryReference
    {
        [SerializeField] private string m_Key;

        public string Key => m_Key;

        public static implicit operator TableEntryReference(string key) => new TableEntryReference { m_Key = key };

        public override string ToString() => m_Key;
    }

    public class StringTable
    {
        internal readonly Dictionary<string, string> entries;

        internal StringTable(Dictionary<string, string> entries)
        {
            this.entries = entries;
        }

        public string TableCollectionName { get; internal set; }
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();

        public Locale GetLocale(LocaleIdentifier id) => Locales.FirstOrDefault(l => l.Identifier.Code == id.Code);

        public Locale GetLocale(string code) => GetLocale(new LocaleIdentifier(code));
    }

    public class LocalizedStringDatabase
    {
        private readonly Dictionary<string, StringTable> tables = new Dictionary<string, StringTable>();

        private StringTable Table(string name)
        {
            if (!tables.TryGetValue(name, out StringTable table))
            {
                string file = Path.Combine(UnityEngine.Assets.Root, "Localization", name + ".json");
                var entries = File.Exists(file)
                    ? JObject.Parse(File.ReadAllText(file)).Properties().ToDictionary(p => p.Name, p => p.Value.ToString())
                    : null;
                table = entries == null ? null : new StringTable(entries) { TableCollectionName = name };
                tables[name] = table;
            }
            return table;
        }

        public string GetLocalizedString(TableReference table, TableEntryReference entry)
        {
            StringTable t = Table(table.TableCollectionName ?? "");
            if (t == null)
            {
                return "No translation found for '" + entry.Key + "' in " + table.TableCollectionName;
            }
            return t.entries.TryGetValue(entry.Key ?? "", out string text) ? text : "No translation found for '" + entry.Key + "' in " + table.TableCollectionName;
        }

        public AsyncOperationHandle<string> GetLocalizedStringAsync(TableReference table, TableEntryReference entry)
        {
            string text = GetLocalizedString(table, entry);
            return new AsyncOperationHandle<string>(() => text);
        }

        /// <summary>
        /// The locale argument is ignored in this stub, while Unity looks the string up in that
        /// locale's table.
        /// </summary>
        public AsyncOperationHandle<string> GetLocalizedStringAsync(TableReference table, TableEntryReference entry, Locale locale) => GetLocalizedStringAsync(table, entry);

        public AsyncOperationHandle PreloadTables(TableReference tableReference)
        {
            StringTable t = Table(tableReference.TableCollectionName);
            return new AsyncOperationHandle(() => t);
        }
    }

    public class LocalizationSettings : ScriptableObject
    {
        private static LocalizationSettings instance;
        private static Locale selected;
        private static readonly LocalesProvider locales = new LocalesProvider();

        public static event Action<Locale> SelectedLocaleChanged;

        public static LocalizationSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    // Unlike Unity, which reads its settings asset from the project, this stub
                    // builds the settings on first use with "en" as the only locale.
                    instance = CreateInstance<LocalizationSettings>();
                    locales.Locales.Add(Locale.CreateLocale("en"));
                }
                return instance;
            }
        }

        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();

        public static LocalesProvider AvailableLocales
        {
            get
            {
                _ = Instance;
                return locales;
            }
        }

        public static AsyncOperationHandle<LocalizationSettings> InitializationOperation => new AsyncOperationHandle<LocalizationSettings>(() => Instance);

        public static Locale SelectedLocale
        {
            get { return selected ?? AvailableLocales.Locales[0]; }
            set { Instance.SetSelectedLocale(value); }
        }

        public void SetSelectedLocale(Locale locale)
        {
            // Changing the locale here only raises SelectedLocaleChanged: LocalizedString
            // instances do not resend their text, as Unity's do.
            selected = locale;
            SelectedLocaleChanged?.Invoke(locale);
        }

    }
}

namespace UnityEngine.Localization.Events
{
    [Serializable]
    public class UnityEventString : UnityEvent<string>
    {
    }
}

namespace UnityEngine.Localization.Components
{
    /// <summary>Sends its string's text to OnUpdateString when it is enabled and whenever the reference changes.</summary>
    public class LocalizeStringEvent : MonoBehaviour
    {
        [SerializeField] private LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] private Events.UnityEventString m_UpdateString = new Events.UnityEventString();

        public Events.UnityEventString OnUpdateString
        {
            get { return m_UpdateString; }
            set { m_UpdateString = value; }
        }

        public LocalizedString StringReference
        {
            get
            {
                return m_StringReference;
            }
            set
            {
                m_StringReference.StringChanged -= UpdateString;
                m_StringReference = value;
                if (isActiveAndEnabled)
                {
                    m_StringReference.StringChanged += UpdateString;
                    RefreshString();
                }
            }
        }

        protected virtual void OnEnable()
        {
            m_StringReference.StringChanged -= UpdateString;
            m_StringReference.StringChanged += UpdateString;
            RefreshString();
        }

        protected virtual void OnDisable()
        {
            m_StringReference.StringChanged -= UpdateString;
        }

        public void RefreshString() => m_StringReference.RefreshString();

        protected virtual void UpdateString(string value) => m_UpdateString.Invoke(value);
    }
}
