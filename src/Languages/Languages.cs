using System;

using System.Collections;    // for ArrayList
using System.Collections.Generic;  // for List
using System.ComponentModel; // for Component
using System.Reflection;     // for reading prop from string
using System.Windows.Forms;  // for Controls
using System.Xml;            // for XmlReader
using System.IO;             // for File access.
using System.Diagnostics;    // for Process
using PRIDEVIO;
namespace Languages
{
    /// <summary>
    /// One entry of LanguagesList.xml. m_Index is the entry's position in that file, including
    /// entries that were skipped, so it can differ from its position in m_Languages.
    /// </summary>
    struct LanguagesFile
    {
        public string m_Filename;
        public string m_Name;
        public string m_tld;
        public int    m_Index;
    }


    /// <summary>
    /// Item for a language picker. ToString gives the display name, and index is the position in
    /// m_Languages that ChangeLanguage expects.
    /// </summary>
    class LanguagesItem
    {
        public string Name;
        public int index;

        public override string ToString()
        {
            return Name;   
        }
    }


    /// <summary>
    /// Singleton holding the language list, the current and fallback string tables, and the
    /// controls to retranslate.
    /// </summary>
    class LanguagesManager
    {
        // Singleton pattern: hide constructor
        private LanguagesManager()
        {
            m_Languages = new ArrayList();
            m_RegisteredItems = new System.Collections.Hashtable();
            // The list path must be made absolute before Refresh reads it.
            m_LanguagesListFilename = GetFullFilePath(m_LanguagesListFilename);
            Refresh();
        }


        /// <summary>
        /// A drive-letter path such as "D:\x.xml" (':' at position 1) is returned as is. Any other
        /// path is taken relative to the folder of the program's own executable, e.g.
        /// "languages\LanguagesList.xml" beside "C:\App\n.exe" becomes
        /// "C:\App\languages\LanguagesList.xml".
        /// </summary>
        private string GetFullFilePath(string languageFile)
        {
            //for remote path, it starts with "D:\" or with "c:\".  D: and c: are not same.
            if (languageFile.IndexOf(':') == 1)
            {
                return languageFile;
            }
            string fileName = languageFile;
            fileName = typeof(LanguagesManager).Assembly.Location; // This is your app
            int index = fileName.LastIndexOf(Path.DirectorySeparatorChar);
            if (index >= 0)
            {
                fileName = fileName.Substring(0, index + 1);
                fileName = fileName + languageFile;
            }

            return fileName;
        }


        /// <summary>
        /// Re-loads the xml, the specific lang, and the default English.
        /// </summary>
        public void Refresh()
        {
            // LoadLanguages picks and loads the current language first. The fallback table is then
            // filled from the first loaded entry.
            LoadLanguages();
            LoadDefaultLanguage(0);
        }


        /// <summary>
        /// Created on the first GetInstance call; later calls return the same object.
        /// </summary>
        static LanguagesManager instance;
        public static LanguagesManager GetInstance()
        {
            // Singleton: new instance only the 1st time
            if (instance == null)
            {
                instance = new LanguagesManager();
            }
            return instance;
        }


        public ArrayList GetLanguages()
        {
            ArrayList languages = new ArrayList();

            // i is the position in m_Languages, not m_Index, so it matches what ChangeLanguage and
            // LoadLanguage take.
            int i = 0; //unique identifier
            foreach (LanguagesFile lang in m_Languages)
            {
                LanguagesItem obj = new LanguagesItem();
                obj.index = i++;
                obj.Name = lang.m_Name;
                languages.Add(obj);
            }
            return languages;
        }

        /// <summary>
        /// Matches on m_Index (position in the XML file), not on list position. Returns null when
        /// no loaded entry has that index.
        /// </summary>
        private string GetLangName(int idx)
        {
            foreach (LanguagesFile obj in m_Languages)
            {
                if (obj.m_Index == idx)
                    return obj.m_tld;
            }
            return null;
        }


        /// <summary>
        /// The tld of the entry at the current position in m_Languages, or null when that position
        /// holds no entry.
        /// </summary>
        public string GetSelectedLang()
        {
            int idx = this.GetCurrentLang();
            if (idx >= 0 && idx < m_Languages.Count)
                return ((LanguagesFile)m_Languages[idx]).m_tld;
            return null;
        }


        /// <summary>
        /// The tld of the entry that comes first in the XML file, or null if that entry was not
        /// loaded.
        /// </summary>
        public string GetDefaultLang()
        {
            return GetLangName(0);
        }


        private void AddLanguage(int index, string filename, string name, string tld)
        {
            LanguagesFile langfile;
            langfile.m_Filename = filename;
            langfile.m_Name     = name;
            langfile.m_Index    = index;
            langfile.m_tld = tld;

            m_Languages.Add(langfile);
        }


        /// <summary>
        /// Load list of supported languages from the XML file:
        /// m_LanguagesListFilename
        /// </summary>
        public void LoadLanguages()
        {
            // Cleared first so a reload never keeps old entries. If the list file is missing, the
            // list stays empty and the current table is left as it was.
            m_Languages.Clear();

            if (File.Exists(m_LanguagesListFilename) == false)
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            // No external DTDs or entities are fetched while loading.
            doc.XmlResolver = null;
            // The reader is closed even when the file does not parse.
            using (TextReader tr = File.OpenText(m_LanguagesListFilename))
                doc.Load(tr);

            XmlNodeList languageslist = doc.GetElementsByTagName("Language");
            int defaultlang = ProjectSettings.GetDefaultLanguageIndex; //if the stored language is not valid, use this index.
            int index = 0;
            bool missing = false;
            XmlNode node;
            LanguagesFile langfile;
            langfile.m_Name = ""; langfile.m_Filename = ""; langfile.m_Index = index;
            langfile.m_tld = "";

            //update available languages.  if a language's file is missing, do not use it.
            foreach (XmlNode item in languageslist)  
            {
                langfile.m_Name = "";
                langfile.m_Filename = "";
                langfile.m_Index = index;
                // The counter advances for every Language element, including ones dropped below,
                // so indexes follow file order.
                ++index;
                langfile.m_tld = "";
                missing = false;

                #region for each lang...
                node = item.FirstChild;
                do
                {
                    switch (node.Name)
                    {
                        case "tld":
                            langfile.m_tld = node.FirstChild.Value;
                            break;

                        case "name":
                            langfile.m_Name = node.FirstChild.Value;
                            break;

                        case "filename":
                            // An entry whose language file is not found is not added.
                            if (File.Exists(GetFullFilePath(node.FirstChild.Value)) == true)
                            {
                                langfile.m_Filename = GetFullFilePath(node.FirstChild.Value);
                            }
                            else
                            {
                                missing = true;
                            }
                            break;

                        case "default":
                            // The default is the position the entry takes in m_Languages.
                            if (node.FirstChild.Value == "Yes")
                            {
                                defaultlang = m_Languages.Count;
                            }
                            break;
                    }
                    node = node.NextSibling;
                }
                while (node != null);
                #endregion

                if (!missing)
                {
                    AddLanguage(langfile.m_Index, langfile.m_Filename, langfile.m_Name, langfile.m_tld);
                }
            }


            LiveUpdaterRegistry reg = new LiveUpdaterRegistry();
            // The stored choice is a position in m_Languages. Anything outside 0..Count-1,
            // including a value made stale by dropped entries, falls back to defaultlang.
            int selectedIndex = reg.GetLanguageIndex();
            if (selectedIndex >= 0 && selectedIndex < m_Languages.Count)
            {
                this.current_lang = selectedIndex;
            }
            else
            {
                //stored language not valid, use the default language
                this.current_lang = defaultlang;
            }
            // Fills m_LanguageItems. It returns false and leaves the table empty when the index is
            // past the end.
            LoadLanguage(this.current_lang);
        }


        /// <summary>
        /// fills in m_DefaultLanguageItems
        /// based on the "idx" in languages.xml  (idx 0 means English)
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public bool LoadDefaultLanguage(int idx)
        {
            // idx is a position in m_Languages. The table is cleared first, so an out-of-range idx
            // leaves no fallback and Translate drops to its defaultValue.
            m_DefaultLanguageItems.Clear();

            if (idx >= m_Languages.Count)
            {
                return false;
            }

            LanguagesFile obj = (LanguagesFile)m_Languages[idx];
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (TextReader tr = File.OpenText(obj.m_Filename))
                doc.Load(tr);

            // Keys are "group.item", e.g. <group name="format"><item name="notsupported"> gives
            // "format.notsupported". An item with no text maps to "", and a repeated key keeps its
            // first value.
            XmlNodeList xmlGroups = doc.GetElementsByTagName("group");
            string groupName = "";

            foreach (XmlNode groupNode in xmlGroups)
            {
                foreach (XmlAttribute attr in groupNode.Attributes)//for each <group name=xxx >
                {
                    if (attr.Name == "name")
                    {
                        groupName = attr.Value;
                        break;
                    }
                }

                XmlNode item = groupNode.FirstChild;
                while (true)
                {
                    if (item.Name == "item") //for each <item name="Title">xxx</item>
                    {
                        foreach (XmlAttribute attr in item.Attributes)
                        {
                            if (attr.Name == "name")
                            {
                                if (m_DefaultLanguageItems.ContainsKey(groupName + "." + attr.Value) == false)
                                {
                                    m_DefaultLanguageItems.Add(groupName + "." + attr.Value, item.FirstChild != null ? item.FirstChild.Value : "");
                                }
                                break;
                            }
                        }
                    }
                    // Walks up to the group's last child node, so text and comment nodes are
                    // visited too, but only <item> elements are stored.
                    if (item == groupNode.LastChild)
                        break;
                    item = item.NextSibling;
                }
            }
            return true;
        }


        /// <summary>
        /// fills in the m_LanguageItems 
        /// based on the "idx" in languages.xml  (idx 0 means English)
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public bool LoadLanguage(int idx)
        {
            // Same as LoadDefaultLanguage but for the selected language. A repeated group.item key
            // keeps its first value.
            m_LanguageItems.Clear();

            if (idx >= m_Languages.Count)
            {
                return false;
            }

            LanguagesFile obj = (LanguagesFile)m_Languages[idx];
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            using (TextReader tr = System.IO.File.OpenText(obj.m_Filename))
                doc.Load(tr);

            XmlNodeList xmlGroups = doc.GetElementsByTagName("group");
            string groupName = "";

            foreach (XmlNode groupNode in xmlGroups)
            {
                foreach (XmlAttribute attr in groupNode.Attributes)//for each xmlGroup. <group name=xxx >
                {
                    if (attr.Name == "name")
                    {
                        groupName = attr.Value;
                        break;
                    }
                }

                XmlNode item = groupNode.FirstChild;
                while (true)
                {
                    if (item.Name == "item") //for each <item name="xxx">
                    {
                        foreach (XmlAttribute attr in item.Attributes)
                        {
                            if (attr.Name == "name")//for each attr.  attr.name is "Title"
                            {
                                if (m_LanguageItems.ContainsKey(groupName + "." + attr.Value) == false)
                                {
                                    m_LanguageItems.Add(groupName + "." + attr.Value, item.FirstChild != null ? item.FirstChild.Value : "");
                                }
                                break;
                            }
                        }
                    }
                    if (item == groupNode.LastChild)
                        break;
                    item = item.NextSibling;
                }
            }
            return true;
        }

        /// <summary>
        /// Stores the new selection, and fills the language hash table with it.
        /// </summary>
        /// <param name="newIdx"></param>
        /// <returns></returns>
        public bool ChangeLanguage(int newIdx)
        {
            LiveUpdaterRegistry reg = new LiveUpdaterRegistry();
            // An out-of-range index returns false and changes neither the stored choice nor the
            // current table. The choice is saved before loading, so it persists even if loading
            // fails.
            if (newIdx >= 0 && newIdx < m_Languages.Count)
            {
                reg.SetLanguageIndex(newIdx);
                this.current_lang = newIdx;
                return LoadLanguage(newIdx);
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Use to find a replacement for the word.
        /// 
        /// First look for _Group.Word in our .XML language file.
        /// Then look for _Group.Word in the DefaultLanguage (English)
        /// Finally just return the 'defaultValue' of the word's English.
        /// </summary>
        /// <param name="_Group"></param>
        /// <param name="_Word"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string Translate(string _Group, string _Word, string defaultValue)
        {
            // Lookup order is the current language, then the fallback table, then defaultValue.
            // "[APPNAME]" is replaced by the application name only in text found in a table, never
            // in defaultValue.
            if (m_LanguageItems.ContainsKey(_Group + "." + _Word))
            {
                string ret = (string)m_LanguageItems[_Group + "." + _Word];
                ret = ret.Replace("[APPNAME]", ProjectSettings.ApplicationName);
                return ret;
            }
            else if (m_DefaultLanguageItems.ContainsKey(_Group + "." + _Word))
            {
                string ret = (string)m_DefaultLanguageItems[_Group + "." + _Word];
                ret = ret.Replace("[APPNAME]", ProjectSettings.ApplicationName);
                return ret;
            }

            // A null defaultValue yields "", which TranslateAll treats as "leave the property
            // unchanged".
            if (defaultValue == null)
                return "";
            return defaultValue;
        }


        /// <summary>
        /// Registers a control for translation.
        /// We'll only populate the to-be-translated controls in TranslateAll,
        /// which uses the 'm_RegisteredItems'. 
        /// 
        /// This is just adding a component, not translating.
        /// SETTING the text happens in SetProperty().
        /// </summary>
        /// <param name="_tag"></param>
        /// <param name="_item"></param>
        /// <param name="_property"></param>
        /// <returns></returns>
        public bool RegisterItem(string _tag, Control _item, string _property)
        {
            TranslationItem item;
            item.ctrl_item = _item;
            item.comp_item = null;
            item.property = _property;
            item.parser = null;

            // The tag is the "Group.Word" key later split by TranslateAll. A tag already
            // registered keeps its first entry; the duplicate is only logged to the console, and
            // true is still returned.
            try
            {
                m_RegisteredItems.Add(_tag, item);
            }
            catch (System.ArgumentException ex)
            {   
                System.Console.WriteLine("LanguagesManager.RegisterItem1 - item already exists. "
                    + ex.Message);
            }
            return true;
        }


        public bool RegisterItem(string _tag, Component _item, string _property)
        {
            // Overload for items passed as Component. ctrl_item stays null, so TranslateAll uses
            // comp_item.
            TranslationItem item;
            item.ctrl_item = null;
            item.comp_item = _item;
            item.property = _property;
            item.parser = null;
            
            try
            {
                m_RegisteredItems.Add(_tag, item);
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine("LanguagesManager.RegisterItem2 - item already exists. "
                    + ex.Message);
            }
            return true;
        }


        public bool RegisterItem(string _tag, Control _item, string _property, PARSER parser)
        {
            // With a parser, TranslateAll calls the parser instead of setting the property.
            TranslationItem item;
            item.ctrl_item = _item;
            item.comp_item = null;
            item.property = _property;
            item.parser = parser;
            
            try
            {
                m_RegisteredItems.Add(_tag, item);
            }
            catch (System.ArgumentException ex)
            {
                System.Console.WriteLine("LanguagesManager.RegisterItem3 - item already exists. "
                    + ex.Message);
            }
            return true;
        }


        public bool RegisterItem(string _tag, Component _item, string _property, PARSER parser)
        {
            TranslationItem item;
            item.ctrl_item = null;
            item.comp_item = _item;
            item.property = _property;
            item.parser = parser;

            try
            {
                m_RegisteredItems.Add(_tag, item);
            }
            catch (System.ArgumentException ex)
            {
                System.Console.WriteLine("LanguagesManager.RegisterItem4 - item already exists. "
                    + ex.Message);
            }
            return true;
        }


        public bool UnregisterItem(string _tag, Control _item, string _property)
        {
            // Removes by tag only. _item and _property are not used, and an unknown tag is
            // ignored.
            m_RegisteredItems.Remove(_tag);
            return true;
        }


        public bool UnregisterItem(string _tag, Component _item, string _property)
        {
            m_RegisteredItems.Remove(_tag);
            return true;
        }


        /// <summary>
        /// Go through all the RegisteredItems
        ///     split out the Group.Word 50%.OptionB.  Group=50%, Word=OptionB
        /// call Translate() which has to
        /// 
        ///             Look for Group.Word [50%.OptionB] in the current language
        ///             Look for Group.Word [50%.OptionB] in the default language (English)
        ///             Failing that, just use the 'Word'  (OptionB)
        ///             
        /// then SetProperty to set the Text property. (for example)
        /// </summary>
        public void TranslateAll()
        {
            TranslationItem item;
            string[] words;
            char[] splitter = { '.' };
            string ret = "";

            foreach(String key in m_RegisteredItems.Keys)
            {
                if( m_RegisteredItems.ContainsKey(key) )
                {
                    item = (TranslationItem)m_RegisteredItems[key];
                    
                    // Every tag must contain a dot. Only the first two parts are used:
                    // "_AUI.RESCAN_START" gives group "_AUI" and word "RESCAN_START", which is
                    // also the fallback text.
                    words = key.Split( splitter ); //e.g.  Group.Word: format.notsupported or _AUI.RESCAN_START
                    
                    ret = Translate(words[0], words[1], words[1]); 
                    // An empty translation leaves the property as it was.
                    if (ret != "")
                    {
                        // A parser takes precedence and receives no text, so it must fetch its own
                        // through Translate.
                        if (item.parser != null)
                        {
                            item.parser( );
                        }
                        else
                        if (item.ctrl_item != null)
                        {
                            SetProperty(item.ctrl_item, item.property, ret);
                        }
                        else
                        {
                            SetProperty(item.comp_item, item.property, ret);
                        }

                    }
                    ret = null;

                }
            }

        }


        /// <summary>
        /// Look for the propery name in the ctrl's properties (e.g. Text, Left, Top, Bottom, Right)
        /// and sets them to the value cast as the member's type. (string is from previous Translate() call)
        /// e.g control.Text = "Blah blah"
        /// </summary>
        /// <param name="control"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        void SetProperty(Control control, string propertyName, object value)
        {
            // A property name the type lacks is ignored. The text is converted to the property's
            // type with Convert.ChangeType, which throws if it cannot be converted.
            PropertyInfo propertyInfo = control.GetType().GetProperty(propertyName);
                if (propertyInfo != null)
                {
                    propertyInfo.SetValue(control, Convert.ChangeType(value, propertyInfo.PropertyType), null);
                }
        }


        void SetProperty(Component control, string propertyName, object value)
        {
            PropertyInfo propertyInfo = control.GetType().GetProperty(propertyName);
            if (propertyInfo != null)
            {
                propertyInfo.SetValue(control, Convert.ChangeType(value, propertyInfo.PropertyType), null);
            }
        }


        public int GetCurrentLang()
        {
            return current_lang;
        }


        /**************** MEMBER VARIABLES ****************/

        private ArrayList m_Languages;                         //Languages               
        private Hashtable m_RegisteredItems;                   //Access all translated text
        public string m_LanguagesListFilename = "languages\\LanguagesList.xml";
        private Hashtable m_LanguageItems       = new Hashtable(); //current language, changes based on the user's selection
        private Hashtable m_DefaultLanguageItems = new Hashtable(); //English

        /// <summary>
        /// Position in m_Languages, set by LoadLanguages or ChangeLanguage.
        /// </summary>
        private int       current_lang          = 0;
    }


    /// <summary>
    /// pointer to Ctrl could be null.
    /// </summary>
    struct TranslationItem
    {
        /// <summary>
        /// RegisterItem sets exactly one of ctrl_item and comp_item.
        /// </summary>
        public Control ctrl_item;
        public Component comp_item; //if (ctrl_item == null)  use comp
        public string property;
        public PARSER parser;
    };


    /// <summary>
    /// An item registered with a PARSER is not automatically updated by TranslateAll();
    /// it must update itself (in PARSER).
    /// </summary>
    /// <returns></returns>
    public delegate bool PARSER();
}
