using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MainScene's closing parts: the intro overlay, the final panel of effects, the explorers'
/// messages and the final page, the escape menu with its options, and the tool screen.
/// </summary>
public static partial class Scenes
{
	static void BuildFinal()
	{
		// The intro overlay: everything under MenuIntro fades once the level has run 2 s.
		GameObject introCanvas = UI("IntroCanvas", null);
		Add<Canvas>(introCanvas);
		GameObject intro = UI("MenuIntro", introCanvas);
		MenuIntro menuIntro = Add<MenuIntro>(intro);
		Add<Image>(UI("IntroBackground", intro)).color = Color.black;
		UIText("IntroTitle", intro, "Intro");
		menuIntro.toHide = UIText("IntroLoading", intro, "Loading");

		// The final panel: four lockers (an effect switch and its four unlockers) and the final activator.
		GameObject colors = panels[5];
		FinalPanel final = Add<FinalPanel>(Obj("FinalPanel", colors));
		// A locker opens when its four treasures are caught, the final activator when all four are open.
		final.activateAtStart = false;
		for (int i = 0; i < 4; i++)
		{
			float y = 0.9f - 0.32f * i;
			FinalPanel.Locker locker = new FinalPanel.Locker();
			locker.activator = Switch("FinalLocker" + i, colors, 0.3f, y);
			locker.activator.canInterract = false;
			for (int j = 0; j < 4; j++)
				locker.unlockers[j] = Shape("FinalLocker" + i + "Unlocker" + j, colors, 0.6f + 0.18f * j, y, -0.1f, 0.12f);
			final.lockers[i] = locker;
		}
		final.finalActivator = Switch("FinalActivator", colors, 0.7f, -0.4f);
		final.finalActivator.canInterract = false;
		final.finalLandscape = matFinalLandscape;
		final.camEffect = matCamEffect;
		final.matTopography = matTopography;
		final.mainLight = mainLight;

		// The final page: its images and texts fade in and out together. It runs before the button that opens it,
		// so the click that opens it doesn't close it at once.
		GameObject pageCanvas = UI("FinalPageCanvas", null);
		Add<Canvas>(pageCanvas);
		GameObject page = UI("FinalPage", pageCanvas);
		Add<FinalPage>(page);
		Add<Image>(UI("FinalPageBackground", page)).color = Color.black;
		UIText("FinalPageTitle", page, "The end");
		UIText("FinalPageText", page, "Thanks for exploring");

		// The explorers' messages: a uGUI text on a background; the trio buttons and the final page button on the swirls panel.
		GameObject messageCanvas = UI("FinalMessageCanvas", null);
		Add<Canvas>(messageCanvas);
		GameObject swirls = panels[3];
		CustomButtonClick goFinalPage = PushButton("ButtonGoFinalPage", swirls, 0.95f, -0.05f, "Final page", 0.6f);
		goFinalPage.canUse = false;
		GameObject[] trio = new GameObject[3];
		for (int i = 0; i < 3; i++)
			trio[i] = PushButton("ButtonTrio" + i, swirls, 0.6f + 0.35f * i, -0.4f, (i + 1).ToString(), 0.25f, 0.25f).gameObject;
		// The message runs after the trio buttons, so the click that closes it doesn't open it again.
		FinalMessage message = Add<FinalMessage>(Obj("FinalMessage"));
		message.buttonGoFinalPage = goFinalPage;
		message.buttonTrio = trio;
		message.backgroundMessage = Add<Image>(UI("FinalMessageBackground", messageCanvas));
		message.textMessage = UIText("FinalMessageText", messageCanvas);

		// The escape menu, in front of the panels: quit, erase and options, each confirmed by a caption.
		GameObject exit = Obj("MenuExit", null, 0, 100, -4);
		exit.layer = Interface;
		MenuExit menuExit = Add<MenuExit>(exit);
		menuExit.container = Obj("MenuExitContainer", exit);
		Shape("MenuExitBackground", menuExit.container, 0, 0, 0.1f, 1, Mat("MenuExitBackground")).transform.localScale = new Vector3(7, 5, 1);
		menuExit.containerGeneral = Obj("MenuExitGeneral", menuExit.container);
		menuExit.buttonQuit = PushButton("ButtonQuit", menuExit.containerGeneral, 0, 1, "Quit", 2, 0.5f);
		menuExit.buttonErase = PushButton("ButtonErase", menuExit.containerGeneral, 0, 0, "Erase progress", 2, 0.5f);
		menuExit.buttonOptions = PushButton("ButtonOptions", menuExit.containerGeneral, 0, -1, "Options", 2, 0.5f);
		menuExit.buttonQuit.isInMenu = menuExit.buttonErase.isInMenu = menuExit.buttonOptions.isInMenu = true;
		menuExit.confirmQuit = Caption("ConfirmQuit", menuExit.containerGeneral, "Click again to quit", 2, 1, -0.1f);
		menuExit.confirmErase = Caption("ConfirmErase", menuExit.containerGeneral, "Click again to erase", 2, 0, -0.1f);
		menuExit.containerOptions = Obj("MenuExitOptions", menuExit.container);
		Caption("MusicVolumeCaption", menuExit.containerOptions, "Music", -2.2f, 0.6f, -0.1f);
		Caption("SoundsVolumeCaption", menuExit.containerOptions, "Sounds", -2.2f, -0.6f, -0.1f);
		musicVolumeSlider = Slider("SliderMusicVolume", menuExit.containerOptions, 0, 0.6f, 3, Mat("MusicVolume"), "MusicVolume", 0, 1, 0.8f, false);
		soundsVolumeSlider = Slider("SliderSoundsVolume", menuExit.containerOptions, 0, -0.6f, 3, Mat("SoundsVolume"), "SoundsVolume", 0, 1, 0.8f, false);
		musicVolumeSlider.isVolumeSlider = soundsVolumeSlider.isVolumeSlider = true;

		// The tool screen: the panel root itself, its screen and the sliders that tint it.
		GameObject tool = panels[6];
		OutilScreen screen = Add<OutilScreen>(tool);
		screen.screenRenderer = Shape("OutilScreenDisplay", tool, -0.35f, 0, -0.05f, 1, Mat("OutilScreenDisplay")).GetComponent<Renderer>();
		screen.screenRenderer.transform.localScale = new Vector3(1.1f, 1, 1);
		screen.red = Slider("OutilScreenRed", tool, 0.45f, 0, 0.9f, Mat("OutilScreenRed"), "Red", 0, 1, 1);
		screen.green = Slider("OutilScreenGreen", tool, 0.65f, 0, 0.9f, Mat("OutilScreenGreen"), "Green", 0, 1, 1);
		screen.blue = Slider("OutilScreenBlue", tool, 0.85f, 0, 0.9f, Mat("OutilScreenBlue"), "Blue", 0, 1, 1);
		screen.red.isOnOutilScreen = screen.green.isOnOutilScreen = screen.blue.isOnOutilScreen = true;
	}
}
