/*
 * Builds both scenes in code. Startup makes the Managers object and a progress slider that is
 * handed to a StartupController. TheFarm makes the camera, the audio, the field and the canvas,
 * then one GameController object carrying eight controller components, then the farmer, the HUD
 * and the popups. Fields are filled by chained Set calls that name each field, so every object a
 * call hands over must already exist, and that fixes the order of the builders. Place makes scene
 * objects, Prefab makes templates through Engine, and Sprite and Texts add a sized sprite or text
 * children; every farmer built shares the static Actions asset.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The objects of the game's two scenes, built in code since the scene files are not written: each
/// [SerializeField] is given as the scene would give it, and sprites are blank placeholders whose
/// sizes are in world units.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The input actions asset: one for the whole run, as a project asset is, since PlayerManager
    /// keeps the maps of the first farm it sees. "Action" sends its release too, which cancels the
    /// action under way.
    /// </summary>
    private static readonly InputActionAsset Actions = new InputActionAsset(
        new InputActionMap(Constants.PlayerActionMap, new InputAction("Move"), new InputAction("Action", true), new InputAction("NextSeed"),
            new InputAction("PreviousSeed"), new InputAction("Menu"), new InputAction("Dismiss")),
        new InputActionMap(Constants.UIActionMap, new InputAction("Navigate"), new InputAction("ReturnToGame")));

    /// <summary>
    /// The slider is placed first, so it already exists when StartupController's ProgressBar field
    /// is filled with it.
    /// </summary>
    public static void Startup()
    {
        // Managers' [RequireComponent]s bring the six managers.
        new GameObject("Managers", typeof(Managers));
        var progressBar = Place("ProgressBar", null, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        Place("StartupController", null, typeof(StartupController)).GetComponent<StartupController>().Set("ProgressBar", progressBar);
    }

    /// <summary>
    /// Order matters here: the controller object comes before BuildFarmer, which hands its
    /// components to the farmer's scripts, and the farmer comes before HelpPresenter and
    /// ToastController, which are given its transform; the canvas comes before the HUD and popups
    /// parented to it.
    /// </summary>
    public static void TheFarm()
    {
        Place("EventSystem", null, typeof(EventSystem));
        // The camera sits 10 units back on z, so sprites left at z 0 are in front of it.
        Place("Main Camera", null, typeof(Camera)).transform.position = new Vector3(0, 0, -10);
        BuildAudio();

        // The farmer reaches with the top of its sprite, so the field runs on below the bottom row.
        var field = Sprite(Place("Field", null), 3, 2);
        field.transform.position = new Vector3(0, -0.45f);

        var canvas = Place("Canvas", null, typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
        // All eight controller scripts share this one GameObject, so each is later fetched from it
        // with GetComponent.
        var controller = Place("GameController", null, typeof(GameController), typeof(FieldGenerator), typeof(MenuController),
            typeof(HUDController), typeof(ToastController), typeof(HelpPresenter), typeof(SunController), typeof(DefaultPosition));
        var farmer = BuildFarmer(controller, field);

        // Cops and deer are handed over as templates made by Prefab, not as objects placed in the
        // scene.
        controller.GetComponent<GameController>()
            .Set("CopPrefab", Sprite(Prefab("Cop"), 0.3f, 0.4f))
            .Set("DeerPrefab", Sprite(Prefab("Deer"), 0.35f, 0.3f));
        controller.GetComponent<FieldGenerator>().Set("MoundPrefab", MoundPrefab());
        controller.GetComponent<SunController>().Set("SunPrefab", Sprite(Prefab("Sun"), 0.3f, 0.3f));
        // DefaultPosition takes the farmer's GameObject, while HelpPresenter and ToastController
        // take the Transform that BuildFarmer returns.
        controller.GetComponent<DefaultPosition>().Set("Farmer", farmer.gameObject);
        var helpPrompt = Texts(Prefab("HelpPrompt", typeof(RectTransform)), "Text");
        // The prompt's size is set through its RectTransform, 400 by 150 in canvas units.
        helpPrompt.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 150);
        controller.GetComponent<HelpPresenter>()
            .Set("HelpPromptPrefab", helpPrompt)
            .Set("HudCanvas", canvas)
            .Set("Farmer", farmer);

        var hud = Place("HUD", canvas.transform, typeof(RectTransform));
        var toastTarget = Place("ToastTarget", hud.transform, typeof(RectTransform));
        // The target's position is set directly on its transform, at x 150 and y 1000, rather than
        // through anchors.
        toastTarget.transform.position = new Vector3(150, 1000);
        var record = Place("Record", hud.transform, typeof(RectTransform), typeof(Image));
        // RecordLabel is an Image child of the Record image and has its own Track text child;
        // HUDController gets both images.
        var recordLabel = Texts(Place("RecordLabel", record.transform, typeof(RectTransform), typeof(Image)), "Track");
        controller.GetComponent<HUDController>()
            .Set("CashText", Place("Cash", hud.transform, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>())
            .Set("RedMoney", new TMP_ColorGradient { name = "money-red" })
            .Set("GreenMoney", new TMP_ColorGradient { name = "money-green" })
            .Set("RushOrderBannerPrefab", RushOrderBannerPrefab())
            .Set("RushOrderPanel", Place("RushOrderPanel", hud.transform, typeof(RectTransform)).GetComponent<RectTransform>())
            .Set("Record", record.GetComponent<Image>())
            .Set("RecordLabel", recordLabel.GetComponent<Image>());
        controller.GetComponent<ToastController>()
            .Set("GoodToastPrefab", Texts(Prefab("GoodToast", typeof(RectTransform)), "Name", "Money"))
            .Set("BadToastPrefab", Texts(Prefab("BadToast", typeof(RectTransform)), "Name", "Money"))
            .Set("HudCanvas", canvas)
            .Set("ToastCurve", new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(0.2f, 1.2f), new Keyframe(1, 1)))
            .Set("Farmer", farmer)
            .Set("ToastTarget", toastTarget.transform);

        // Popups come last, since they go under their own panel on the canvas that was built
        // above.
        BuildPopups(controller.GetComponent<MenuController>(), canvas);
    }

    /// <summary>
    /// One AudioInitializer object gets three AudioSource children, one for sounds and two for
    /// music.
    /// </summary>
    private static void BuildAudio()
    {
        var audio = Place("Audio", null, typeof(AudioInitializer));
        var initializer = audio.GetComponent<AudioInitializer>();
        // Each source's object name is also the AudioInitializer field it fills, so renaming an
        // entry changes both at once.
        foreach (var name in new[] { "SoundSource", "MusicSource1", "MusicSource2" })
        {
            initializer.Set(name, Place(name, audio.transform, typeof(AudioSource)).GetComponent<AudioSource>());
        }
    }

    private static Transform BuildFarmer(GameObject controller, GameObject field)
    {
        // The unqualified PlayerInput is the game's own class, because a type in the global
        // namespace is found before the imported UnityEngine.InputSystem one; Unity's is named in
        // full.
        var farmer = Sprite(Place("Farmer", null, typeof(UnityEngine.InputSystem.PlayerInput), typeof(Rigidbody2D), typeof(Animator),
            typeof(IconPresenter), typeof(SeedSelector), typeof(ProgressBar), typeof(MoundSelector), typeof(ClampToField),
            typeof(ClampToScreen), typeof(PlayerInput)), 0.2f, 0.3f);
        farmer.transform.position = Constants.FarmerStartPosition;
        // Scaling by 1.5 makes the 0.2 by 0.3 sprite 0.3 by 0.45 in the world.
        farmer.transform.localScale = new Vector3(1.5f, 1.5f, 1);

        // Every farmer gets the same static asset, so each load of TheFarm shares its maps.
        farmer.GetComponent<UnityEngine.InputSystem.PlayerInput>().actions = Actions;
        farmer.GetComponent<PlayerInput>()
            .Set("MenuController", controller.GetComponent<MenuController>())
            .Set("HelpController", controller.GetComponent<HelpPresenter>())
            .Set("GameController", controller.GetComponent<GameController>());
        farmer.GetComponent<ClosestMound>().Set("GameController", controller.GetComponent<GameController>());
        farmer.GetComponent<MoundSelector>().Set("MoundHighlightPrefab", Sprite(Prefab("MoundHighlight"), 0.45f, 0.25f));
        farmer.GetComponent<ClampToField>().Set("Field", field.transform);
        // One 0.1 by 0.1 seed icon is made for each of the four strains.
        farmer.GetComponent<SeedSelector>()
            .Set("GreenSeedIcon", Sprite(Prefab("GreenSeed"), 0.1f, 0.1f))
            .Set("OrangeSeedIcon", Sprite(Prefab("OrangeSeed"), 0.1f, 0.1f))
            .Set("PurpleSeedIcon", Sprite(Prefab("PurpleSeed"), 0.1f, 0.1f))
            .Set("WhiteSeedIcon", Sprite(Prefab("WhiteSeed"), 0.1f, 0.1f));

        var bar = Sprite(Prefab("ProgressBar", typeof(Animator)), 0.3f, 0.05f);
        // The bar's Animator gets a controller holding a single clip, named from
        // Constants.Animations.ShowProgress and one second long.
        bar.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            animationClips = new[] { new AnimationClip { name = Constants.Animations.ShowProgress, length = 1 } }
        };
        farmer.GetComponent<ProgressBar>().Set("ProgressBarPrefab", bar);
        return farmer.transform;
    }

    /// <summary>
    /// The mound template carries the grower, the factory and the pollinator, and the plant and
    /// icon prefabs it points to are made anew each time TheFarm runs.
    /// </summary>
    private static GameObject MoundPrefab()
    {
        // Plant adds an IconPresenter to a sized sprite, while Icon makes a plain 0.1 by 0.1
        // sprite.
        GameObject Plant(string name, float width, float height) => Sprite(Prefab(name, typeof(IconPresenter)), width, height);
        GameObject Icon(string name) => Sprite(Prefab(name), 0.1f, 0.1f);

        var mound = Sprite(Prefab("Mound", typeof(GanjaGrower), typeof(GanjaFactory), typeof(Pollenator)), 0.4f, 0.2f);
        mound.GetComponent<GanjaGrower>()
            .Set("SproutPrefab", Sprite(Prefab("Sprout"), 0.1f, 0.1f))
            .Set("SeedlingPrefab", Plant("Seedling", 0.2f, 0.2f))
            .Set("MaleIcon", Icon("MaleIcon"))
            .Set("FemaleIcon", Icon("FemaleIcon"))
            .Set("TimerEndIcon", Icon("DyingIcon"))
            .Set("FertilizedIcon", Icon("FertilizedIcon"));
        mound.GetComponent<GanjaFactory>()
            .Set("OGKushPrefab", Plant("OGKush", 0.3f, 0.4f))
            .Set("PurpleHazePrefab", Plant("PurpleHaze", 0.3f, 0.4f))
            .Set("SourDieselPrefab", Plant("SourDiesel", 0.3f, 0.4f))
            .Set("WhiteWidowPrefab", Plant("WhiteWidow", 0.3f, 0.4f));
        // The zone reaches the neighbouring mounds of the rows above and below.
        mound.GetComponent<Pollenator>().Set("PollenationZonePrefab", Sprite(Prefab("PollinationZone"), 1.2f, 1.2f));
        return mound;
    }

    /// <summary>
    /// Three texts (name, quantity, time), a Toggle, and four Images, the fourth the icon.
    /// </summary>
    private static GameObject RushOrderBannerPrefab()
    {
        // Texts adds the three labels first, so the banner's children run Name, Quantity, Time,
        // Toggle, Icon.
        var banner = Texts(Prefab("RushOrderBanner", typeof(RectTransform), typeof(Image), typeof(RushOrderBanner)), "Name", "Quantity", "Time");
        var toggle = Place("Toggle", banner.transform, typeof(RectTransform), typeof(Toggle), typeof(Image));
        Place("Checkmark", toggle.transform, typeof(RectTransform), typeof(Image));
        // Icon is placed after the toggle and its checkmark so that, in depth-first order, the
        // Images run banner, Toggle, Checkmark, Icon, and the icon is the fourth.
        Place("Icon", banner.transform, typeof(RectTransform), typeof(Image));
        return banner;
    }

    private static void BuildPopups(MenuController menuController, Canvas canvas)
    {
        // All six popups are built before any wiring, since they point at each other: the main
        // menu at settings, and settings back at the main menu.
        var panel = Place("Popups", canvas.transform, typeof(RectTransform));
        var mainMenu = Popup<MainMenuPopup>("MainMenu", panel);
        var settings = Popup<SettingsSubpopup>("Settings", panel);
        var highScores = Popup<HighScoresSubpopup>("HighScores", panel);
        var credits = Popup<CreditsSubpopup>("Credits", panel);
        var levelResult = Popup<LevelResultPopup>("LevelResult", panel);
        var gameOver = Popup<GameOverResultPopup>("GameOver", panel);

        menuController
            .Set("MainMenuPopup", mainMenu)
            .Set("LevelResultPopup", levelResult)
            .Set("GameOverResultPopup", gameOver)
            .Set("PopupsPanel", panel.GetComponent<RectTransform>());

        mainMenu
            .Set("SettingsPopup", settings)
            .Set("HighScoresPopup", highScores)
            .Set("CreditsPopup", credits)
            .Set("StartButton", Button("Start", mainMenu, "Start", mainMenu.StartGame));
        Button("Options", mainMenu, "Options", mainMenu.Options);
        Button("HighScores", mainMenu, "High Scores", mainMenu.HighScores);
        Button("Credits", mainMenu, "Credits", mainMenu.Credits);
        Button("Quit", mainMenu, "Quit", mainMenu.Quit);

        // A null handler leaves the slider without a listener, so moving either of the two muted
        // sliders changes nothing.
        Slider Volume(string name, UnityAction<float> onChange)
        {
            var slider = Place(name, settings.transform, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
            if (onChange != null)
            {
                slider.onValueChanged.AddListener(onChange);
            }
            return slider;
        }
        settings
            .Set("ToggleSoundButton", Button("ToggleSound", settings, "Sound", settings.ToggleSound))
            .Set("SoundsVolumeSlider", Volume("SoundsVolume", settings.SoundsVolume))
            .Set("SoundsMutedSlider", Volume("SoundsVolumeMuted", null))
            .Set("MusicVolumeSlider", Volume("MusicVolume", settings.MusicVolume))
            .Set("MusicMutedSlider", Volume("MusicVolumeMuted", null))
            .Set("MainMenuPopup", mainMenu);
        Button("ToggleMusic", settings, "Music", settings.ToggleMusic);
        Button("ResetHelp", settings, "Reset Help", settings.ResetHelp);
        Button("Close", settings, "Close", settings.Close);

        // Content carries the VerticalLayoutGroup given as ContentArea, and the placeholder starts
        // with its text already set.
        var content = Place("Content", highScores.transform, typeof(RectTransform), typeof(VerticalLayoutGroup));
        var placeholder = Place("Placeholder", highScores.transform, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>();
        placeholder.text = "No high scores yet";
        highScores
            .Set("MainMenuPopup", mainMenu)
            .Set("TitleText", Place("Title", highScores.transform, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>())
            .Set("ToggleLocalGlobalButton", Button("ToggleLocalGlobal", highScores, "Show Local", highScores.ToggleLocalGlobal))
            .Set("CloseButton", Button("Close", highScores, "Close", highScores.Close))
            .Set("HighScorePrefab", Texts(Prefab("HighScore", typeof(RectTransform)), "Name", "Amount", "Date"))
            .Set("ContentArea", content.GetComponent<VerticalLayoutGroup>())
            .Set("PlaceholderText", placeholder);

        var scrollArea = Place("ScrollArea", credits.transform, typeof(RectTransform), typeof(ScrollRect));
        // The credits text is a child of the scroll area, which is handed over as ScrollArea.
        Place("CreditsText", scrollArea.transform, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>().text =
            "Design, code and art: the farm crew" + Environment.NewLine + "Music: the farm band" + Environment.NewLine + "Thanks for playing!";
        Button("KoFi", credits, "Ko-fi", credits.OpenKoFi);
        credits
            .Set("OkButton", Button("Ok", credits, "Ok", credits.Ok))
            .Set("MainMenuPopup", mainMenu)
            .Set("ScrollArea", scrollArea.GetComponent<ScrollRect>());

        // Each crop template for the level result is a RectTransform with an Image, one for each
        // strain.
        GameObject Crop(string name) => Prefab(name, typeof(RectTransform), typeof(Image));
        levelResult
            .Set("ContinueButton", Button("Continue", levelResult, "Continue", levelResult.Continue))
            .Set("InfoText", Place("Info", levelResult.transform, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>())
            .Set("CropsPanel", Place("Crops", levelResult.transform, typeof(RectTransform)).GetComponent<RectTransform>())
            .Set("OgKushPrefab", Crop("OGKushCrop"))
            .Set("PurpleHazePrefab", Crop("PurpleHazeCrop"))
            .Set("SourDieselPrefab", Crop("SourDieselCrop"))
            .Set("WhiteWidowPrefab", Crop("WhiteWidowCrop"));

        // Labels made by Text go under the game-over popup, with empty text unless a text is
        // given.
        TMP_Text Text(string name, string text = "")
        {
            var label = Place(name, gameOver.transform, typeof(RectTransform), typeof(TMP_Text)).GetComponent<TMP_Text>();
            label.text = text;
            return label;
        }
        gameOver
            .Set("GameOverLabel", Text("GameOverLabel"))
            .Set("InfoText", Text("Info"))
            .Set("InitialsLabel", Text("InitialsLabel", "Your initials"))
            .Set("InitialsInput", Place("Initials", gameOver.transform, typeof(RectTransform), typeof(TMP_InputField)).GetComponent<TMP_InputField>())
            .Set("ContinueButton", Button("Continue", gameOver, "Oh Well", gameOver.Continue));
    }

    private static GameObject Place(string name, Transform parent, params Type[] components)
    {
        // The GameObject constructor adds the listed components, and an object given no parent
        // stays at the scene root.
        var go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go;
    }

    private static GameObject Prefab(string name, params Type[] components)
    {
        return Engine.Prefab(name, components);
    }

    private static GameObject Sprite(GameObject go, float width, float height)
    {
        // Returns the same object it is given, so it can wrap Place or Prefab.
        go.AddComponent<SpriteRenderer>().size = new Vector2(width, height);
        return go;
    }

    /// <summary>
    /// Adds a child with a text for each name, in order.
    /// </summary>
    private static GameObject Texts(GameObject go, params string[] names)
    {
        // The parent gets no text of its own, so GetComponentInChildren finds the first of these
        // children.
        foreach (var name in names)
        {
            Place(name, go.transform, typeof(RectTransform), typeof(TMP_Text));
        }
        return go;
    }

    private static T Popup<T>(string name, GameObject panel) where T : Component
    {
        var popup = Place(name, panel.transform, typeof(RectTransform), typeof(T));
        // Each popup starts inactive, so lookups that need an active object miss it until
        // something activates it.
        popup.SetActive(false);
        return popup.GetComponent<T>();
    }

    /// <summary>
    /// A menu button with its label, clicking the given method, with the menu's sound on submit and
    /// on losing the selection.
    /// </summary>
    private static Button Button(string name, Component popup, string label, UnityAction onClick)
    {
        var button = Texts(Place(name, popup.transform, typeof(RectTransform), typeof(Button), typeof(SubmitClick), typeof(FocusClick)), "Label");
        // The button has no text of its own, so the first TMP_Text under it is the Label child
        // that Texts just added.
        button.GetComponentInChildren<TMP_Text>().text = label;
        button.GetComponent<Button>().onClick.AddListener(onClick);
        return button.GetComponent<Button>();
    }
}
