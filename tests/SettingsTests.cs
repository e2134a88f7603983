/*
 * Tests the settings and language helpers directly, without the running form: the product factory,
 * ApplicationSettings options, LiveUpdaterRegistry values and LanguagesManager lookups. Being in
 * the "notifier" collection keeps its registry writes and language changes from running alongside
 * the notifier tests. It restores the language index and language list it changes.
 */
using System;
using System.IO;
using System.Linq;
using Languages;
using Microsoft.Win32;
using PRIDEVIO;
using Xunit;

namespace SiENotifier.Tests
{
    [Collection("notifier")]
    public class SettingsTests
    {
        [Fact]
        public void Factory_creates_registered_products_refuses_a_key_twice_and_gives_null_for_unknown_keys()
        {
            // Register ties a key to a product type, and Create builds one for a known key and
            // returns null for others; registering the same key twice throws ArgumentException.
            var factory = new Factory<string, BaloonMessageBase>();
            factory.Register<BMPanicMode>("mode_panic");
            Assert.IsType<BMPanicMode>(factory.Create("mode_panic"));
            Assert.Null(factory.Create("unknown"));
            Assert.Throws<ArgumentException>(() => factory.Register<BMNeedReboot>("mode_panic"));
        }

        [Fact]
        public void Options_read_back_by_their_own_kind_with_defaults_when_missing()
        {
            var settings = new ApplicationSettings();
            Assert.True(settings.SetOptionInt("test.number", 42));
            Assert.Equal(42, settings.GetOptionInt("test.number"));
            // GetOptionInt2 does not read the value SetOptionInt stored and returns its default 7,
            // as it does for a missing name; GetOptionInt gives 0 for a missing name.
            Assert.Equal(7, settings.GetOptionInt2("test.number", 7));
            Assert.Equal(7, settings.GetOptionInt2("test.missing", 7));
            Assert.Equal(0, settings.GetOptionInt("test.missing"));
            // A DWORD written straight into the base key is read by GetOptionInt2, while
            // GetOptionString gives "" for it.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProjectSettings.BaseKeyName))
                key.SetValue("test.dword", 5);
            Assert.Equal(5, settings.GetOptionInt2("test.dword", 7));
            Assert.Equal("", settings.GetOptionString("test.dword"));
        }

        [Fact]
        public void Live_updater_keeps_the_language_index_the_update_date_and_flags_as_dwords()
        {
            var registry = new LiveUpdaterRegistry();
            // The stored index is kept so the finally block can put it back, with 0 in place of a
            // negative value.
            int language = registry.GetLanguageIndex();
            try
            {
                Assert.True(registry.SetLanguageIndex(3));
                Assert.Equal(3, registry.GetLanguageIndex());
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProjectSettings.BaseKeyName))
                    key.SetValue("LanguageIndex", "3");
                // A string value, even "3", reads back as -1, so only a DWORD counts.
                Assert.Equal(-1, registry.GetLanguageIndex());
            }
            finally
            {
                registry.SetLanguageIndex(language < 0 ? 0 : language);
            }

            // SetDate takes days from today: 0 makes an update due now, and 2 puts it two days
            // ahead, which GetDate returns as today plus two.
            Assert.True(registry.SetDate(0));
            Assert.True(registry.IsTimeForUpdate());
            Assert.True(registry.SetDate(2));
            Assert.False(registry.IsTimeForUpdate());
            DateTime date = DateTime.MinValue;
            Assert.True(registry.GetDate(ref date));
            Assert.Equal(DateTime.Today.AddDays(2), date);

            Assert.True(registry.SetAutoUpdateEnabled(true));
            Assert.True(registry.IsAutoUpdateEnabled());
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ProjectSettings.BaseKeyName))
                key.SetValue("AutoCheckForUpdates", 2);
            Assert.False(registry.IsAutoUpdateEnabled());
            registry.ShowChangelog = true;
            Assert.True(registry.ShowChangelog);
        }

        [Fact]
        public void Languages_skip_missing_files_translate_current_then_fallback_then_default()
        {
            LanguagesManager manager = LanguagesManager.GetInstance();
            string list = manager.m_LanguagesListFilename;
            string folder = Path.Combine(Path.GetDirectoryName(typeof(LanguagesManager).Assembly.Location), "languages", "test");
            Directory.CreateDirectory(folder);
            // The list names three languages; "Missing" points to a file that does not exist, and
            // "Partial" is marked default.
            File.WriteAllText(Path.Combine(folder, "List.xml"), "<Languages>" +
                "<Language><tld>b</tld><name>Base</name><filename>languages/test/Base.xml</filename></Language>" +
                "<Language><tld>m</tld><name>Missing</name><filename>languages/test/None.xml</filename></Language>" +
                "<Language><tld>p</tld><name>Partial</name><filename>languages/test/Partial.xml</filename><default>Yes</default></Language></Languages>");
            // Base holds item "b" twice, and Partial lacks it, so lookups of "b" test both the
            // fallback and which duplicate wins.
            File.WriteAllText(Path.Combine(folder, "Base.xml"), "<language><group name=\"G\"><item name=\"a\">base a</item><item name=\"b\">base b [APPNAME]</item><item name=\"b\">again</item></group></language>");
            File.WriteAllText(Path.Combine(folder, "Partial.xml"), "<language><group name=\"G\"><item name=\"a\">partial a</item></group></language>");
            try
            {
                manager.m_LanguagesListFilename = Path.Combine(folder, "List.xml");
                // Index 5 is beyond the two languages that load, so the stored choice is not
                // valid.
                new LiveUpdaterRegistry().SetLanguageIndex(5);
                manager.Refresh();
                // Missing is skipped, leaving Base at index 0 and Partial at index 1.
                Assert.Equal(new[] { "Base", "Partial" }, manager.GetLanguages().Cast<LanguagesItem>().Select(l => l.Name));
                // No valid stored choice: the entry marked default is chosen.
                Assert.Equal(1, manager.GetCurrentLang());
                Assert.Equal("p", manager.GetSelectedLang());
                Assert.True(manager.ChangeLanguage(1));

                // "a" comes from the current language, Partial; "b" is missing there and comes
                // from Base, with the first "b" winning and [APPNAME] replaced; "c" is found
                // nowhere, so the default comes back unchanged, [APPNAME] included.
                Assert.Equal("partial a", manager.Translate("G", "a", "default a"));
                Assert.Equal("base b " + ProjectSettings.ApplicationName, manager.Translate("G", "b", "default b"));
                Assert.Equal("[APPNAME] c", manager.Translate("G", "c", "[APPNAME] c"));

                // Index 2 is out of range for two languages, so ChangeLanguage refuses it and
                // neither the current language nor the stored index changes.
                Assert.False(manager.ChangeLanguage(2));
                Assert.Equal(1, manager.GetCurrentLang());
                Assert.Equal(1, new LiveUpdaterRegistry().GetLanguageIndex());
            }
            finally
            {
                // The real list is put back and reloaded, with language 0 selected for later
                // tests.
                manager.m_LanguagesListFilename = list;
                manager.Refresh();
                manager.ChangeLanguage(0);
            }
        }
    }
}
