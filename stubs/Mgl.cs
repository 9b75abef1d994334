// Stand-in for the Mgl locale library (Mgl.I18n): a locale is Resources/PATH/NAME.json, a flat JSON
// object of English text to translation; a missing key translates to null.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Mgl {
    public class I18n {
        static string path = "Locales/";
        static string locale;
        static Dictionary<string, string> texts = new Dictionary<string, string>();

        public static I18n Instance { get; private set; } = new I18n();

        public static void SetPath(string folder) => path = folder;

        public static void SetLocale(string name) {
            locale = name;
            TextAsset file = Resources.Load<TextAsset>(path + name);
            texts = file == null ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(file.text);
        }

        public static string GetLocale() => locale;

        public string __(string key, bool debug) => key != null && texts.TryGetValue(key, out string text) ? text : null;
    }
}
