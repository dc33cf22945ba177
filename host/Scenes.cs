// The scene builders: each creates a scene's objects, adds their components and wires them as the scene file would.
using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public const string First = "Logo";

        public static void Register()
        {
            Engine.SceneBuilders[First] = Logo;
            Engine.SceneBuilders["Mainmenu"] = Mainmenu;
        }

        static readonly string[][] Languages =
        {
            new[] { "English", "en" }, new[] { "Spanish", "es" }, new[] { "French", "fr" },
            new[] { "German", "de" }, new[] { "Portuguese", "pt" }, new[] { "Russian", "ru" }
        };

        /// <summary>The first scene: the save data, the screen fader, the logo and the language picker.</summary>
        static void Logo()
        {
            Object("DataManager").AddComponent<Ixnenor.MazeMilitia.Gameplaycode.DataManager>();
            Object("UpdateChecker").AddComponent<Ixnenor.MazeMilitia.Gameplaycode.UpdateChecker>();
            Object("AudioManager").AddComponent<Ixnenor.MazeMilitia.Gameplaycode.AudioManager>();
            Object("ScreenFader", typeof(CanvasGroup)).AddComponent<torrelio.ui.mazemilitia.ScreenFader>().fadeGroup =
                GameObject.Find("ScreenFader").GetComponent<CanvasGroup>();

            GameObject boxObject = Object("SelectLanguageBox");
            boxObject.SetActive(false);
            SelectLanguageBox box = boxObject.AddComponent<SelectLanguageBox>();
            box.content = (RectTransform)Object("content", null, boxObject).transform;
            foreach (string[] language in Languages)
            {
                Button button = Object(language[0], null, box.content.gameObject, typeof(Image)).AddComponent<Button>();
                string name = language[0], code = language[1];
                button.onClick.AddListener(() => box.LanguageButtonClick(button));
                button.onClick.AddListener(() => LocalizationManager.SetLanguageAndCode(name, code));
            }
            Object("OkButton", null, boxObject, typeof(Image)).AddComponent<Button>().onClick.AddListener(box.OnOkButtonClicked);

            LogoVideoPlayer logo = Object("LogoVideoPlayer").AddComponent<LogoVideoPlayer>();
            logo.selectLanguageBox = boxObject;
            box.logoVideoPlayer = logo;
            Blanks.Fill();
        }

        /// <summary>The main menu.</summary>
        static void Mainmenu()
        {
            Object("GameManager").AddComponent<com.ixnenor.mazemilitia.GameManager>();
            Blanks.Fill();
        }

        /// <summary>A new object, under a parent when one is given, with the components named.</summary>
        public static GameObject Object(string name, Type component = null, GameObject parent = null, params Type[] more)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            if (component != null) go.AddComponent(component);
            foreach (Type t in more) go.AddComponent(t);
            return go;
        }

        static GameObject Object(string name, Type component) { return Object(name, component, null); }
    }
}
