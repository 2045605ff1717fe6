/*
 * Builds every UI prefab in code and stores each under the Resources path the scripts load it
 * from. Each builder starts from an inactive root, adds the menu or popup component to it, then
 * creates child objects for texts and buttons and assigns them to that component's fields.
 * Builders that share a layout reuse each other: the tutorial popup extends the OK menu, and both
 * loading popups differ only in name and scale.
 */
using UnityEngine;

/// <summary>
/// The popups and menus of the UI as code: the ones loaded by path are registered, the ones taken
/// through serialized fields (pause menu, multiplayer list entry) are built by the public builders
/// for the host to hand in. Art is left out; sounds are blank clips.
/// </summary>
public static class UIViews
{
	public const string pauseMenuPath = "UI/PauseMenu";
	public const string multiplayerItemPath = "UI/MultiplayerMenuItem";

	public static void Register()
	{
		// The default button sound is an empty clip (zero samples, one channel, 44100 Hz),
		// registered so that anything loading "fx/buttonDefault" still finds a clip.
		Resources.Register("fx/buttonDefault", AudioClip.Create("buttonDefault", 0, 1, 44100, false, false));
		Resources.Register(CharacterPopUp.prefabPath, BuildCharacterPopUp());
		// The plain OK menu is the generic builder given CharacterPopUpMenuOK itself; the tutorial
		// popup reuses the same builder with its subclass.
		Resources.Register(CharacterPopUp.menuOKPath, BuildMenuOK<CharacterPopUpMenuOK>("CharacterPopUpMenuOK"));
		Resources.Register(CharacterPopUp.fuelMenuPath, BuildFuelPopUp());
		Resources.Register("PopUps/TutorialPopUp", BuildTutorialPopUp());
		Resources.Register(TRN2Utils.okCancelPopUpPath, BuildOkCancelPopUp());
		Resources.Register(TRN2Utils.loadingPopUpPath, BuildLoadingPopUp("LoadingPopUp", Vector3.one));
		// Same builder as the full loading popup, scaled to half in every axis.
		Resources.Register(TRN2Utils.miniLoadingPopUpPath, BuildLoadingPopUp("MiniLoadingPopUp", Vector3.one * 0.5f));
		Resources.Register(pauseMenuPath, BuildPauseMenu());
		Resources.Register(multiplayerItemPath, BuildMultiplayerItem());
	}

	/// <summary>
	/// The root starts inactive, so in Unity the components added to it get no Awake or OnEnable
	/// until it is activated, and by then the builders have set every field.
	/// </summary>
	static GameObject Root(string _name)
	{
		GameObject go = new GameObject(_name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// The child gets no activation change of its own; it is inactive in the hierarchy only while
	/// its root is.
	/// </summary>
	static GameObject Child(GameObject _parent, string _name)
	{
		GameObject go = new GameObject(_name);
		go.transform.parent = _parent.transform;
		return go;
	}

	/// <summary>
	/// The text mesh is added before the BravoText on the same new child; builders pass
	/// string.Empty as the key for texts that have no fixed key.
	/// </summary>
	static BravoText Text(GameObject _parent, string _name, string _key)
	{
		GameObject go = Child(_parent, _name);
		go.AddComponent<EasyFontTextMesh>();
		BravoText text = go.AddComponent<BravoText>();
		text.key = _key;
		return text;
	}

	/// <summary>
	/// Puts a BoxCollider and T on a new child and adds a "Label" text under it; only the button is
	/// returned, so its label is reached through the hierarchy (see playButtonTxt).
	/// </summary>
	static T Button<T>(GameObject _parent, string _name, string _labelKey) where T : BoundingBoxButton
	{
		GameObject go = Child(_parent, _name);
		go.AddComponent<BoxCollider>();
		T button = go.AddComponent<T>();
		Text(go, "Label", _labelKey);
		return button;
	}

	static BoundingBoxButton Button(GameObject _parent, string _name, string _labelKey)
	{
		return Button<BoundingBoxButton>(_parent, _name, _labelKey);
	}

	/// <summary>
	/// The characters array keeps this order: index 0 is the Mechanic object, index 1 is the Boss.
	/// </summary>
	static GameObject BuildCharacterPopUp()
	{
		GameObject root = Root("CharacterPopUp");
		CharacterPopUp popUp = root.AddComponent<CharacterPopUp>();
		popUp.characters = new GameObject[] { Child(root, "Mechanic"), Child(root, "Boss") };
		popUp.text = Text(root, "Text", string.Empty);
		popUp.nameText = Text(root, "Name", string.Empty);
		return root;
	}

	/// <summary>
	/// Generic so that subclasses of CharacterPopUpMenuOK get the same okButton wiring; T is added
	/// to the root, and the root is returned rather than T.
	/// </summary>
	static GameObject BuildMenuOK<T>(string _name) where T : CharacterPopUpMenuOK
	{
		GameObject root = Root(_name);
		T menu = root.AddComponent<T>();
		menu.okButton = Button(root, "OkButton", "OK");
		return root;
	}

	static GameObject BuildTutorialPopUp()
	{
		GameObject root = BuildMenuOK<TutorialPopUp>("TutorialPopUp");
		// BuildMenuOK returns only the root, so the TutorialPopUp it added is fetched again before
		// its extra buttons are set.
		TutorialPopUp menu = root.GetComponent<TutorialPopUp>();
		menu.nextTutotialButton = Button(root, "NextButton", "NEXT_TUTORIAL");
		menu.skipTutotialsButton = Button(root, "SkipButton", "SKIP_TUTORIALS");
		return root;
	}

	static GameObject BuildFuelPopUp()
	{
		GameObject root = Root("FuelPopUp");
		FuelPopUp menu = root.AddComponent<FuelPopUp>();
		menu.okButton = Button(root, "OkButton", "OK");
		menu.refillIAPButton = Button(root, "RefillIAPButton", "MESSAGE_REFILL");
		menu.refillDiamondButton = Button(root, "RefillDiamondButton", "MESSAGE_REFILL");
		// The price text hangs under the diamond refill button, next to that button's Label, so it
		// moves with the button.
		menu.refillDiamondPrice = Text(menu.refillDiamondButton.gameObject, "Price", string.Empty);
		menu.refillVideo = Button(root, "RefillVideoButton", "MESSAGE_REFILL_VIDEO");
		menu.waitTimeText = Text(root, "WaitTime", string.Empty);
		// The debug fill buttons and their two timer texts sit under this one Develop child
		// instead of the root.
		menu.developNode = Child(root, "Develop");
		menu.refillButton = Button(menu.developNode, "FillButton", "DEBUG_FILL");
		menu.fillOneButton = Button(menu.developNode, "FillOneButton", "DEBUG_FILL_ONE");
		menu.timeText = Text(menu.developNode, "TimeToFull", string.Empty);
		menu.timeOneText = Text(menu.developNode, "TimeToNext", string.Empty);
		return root;
	}

	static GameObject BuildOkCancelPopUp()
	{
		GameObject root = Root("OkCancelPopUp");
		OkCancelPopUp popUp = root.AddComponent<OkCancelPopUp>();
		popUp.text = Text(root, "Text", string.Empty);
		popUp.okButton = Button(root, "OkButton", "OK");
		popUp.cancelButton = Button(root, "CancelButton", "CANCEL");
		return root;
	}

	static GameObject BuildLoadingPopUp(string _name, Vector3 _scale)
	{
		GameObject root = Root(_name);
		root.transform.localScale = _scale;
		LoadingPopUp popUp = root.AddComponent<LoadingPopUp>();
		popUp.text = Text(root, "Text", string.Empty);
		return root;
	}

	/// <summary>
	/// The pause menu (RaceState.pauseMenuPrefab, MenuState's options screen): its buttons and
	/// toggles slide in one after another; each toggle has a state object per value of its setting.
	/// </summary>
	public static GameObject BuildPauseMenu()
	{
		GameObject root = Root("PauseMenu");
		PauseMenu menu = root.AddComponent<PauseMenu>();
		menu.resumeButton = Button(root, "ResumeButton", "RESUME");
		menu.retryButton = Button(root, "RetryButton", "RETRY");
		menu.exitButton = Button(root, "ExitButton", "EXIT");
		menu.toggleControlButton = Toggle(root, "ToggleControl", "Wheel", "Finger", "Keyboard");
		menu.toggleWheelPosition = Toggle(root, "ToggleWheelPosition", "Left", "Right");
		menu.toggleWheelSize = Toggle(root, "ToggleWheelSize", "Small", "Big");
		// Only the six buttons and toggles are direct children of the root, because their labels
		// and states sit under them; child i goes to y = -1.5 * i, so Resume is at 0 and
		// ToggleWheelSize at -7.5.
		for(int i = 0; i < root.transform.childCount; i++)
		{
			root.transform.GetChild(i).localPosition = new Vector3(0f, -i * 1.5f, 0f);
		}
		return root;
	}

	static ToggleBoundingboxButton Toggle(GameObject _parent, string _name, params string[] _states)
	{
		// The label key is the upper-cased name, for example "TOGGLECONTROL". Each state object is
		// a child of the toggle created after its Label, so states[i] is child i + 1 and keeps the
		// order of _states.
		ToggleBoundingboxButton toggle = Button<ToggleBoundingboxButton>(_parent, _name, _name.ToUpperInvariant());
		toggle.states = new GameObject[_states.Length];
		for(int i = 0; i < _states.Length; i++)
		{
			toggle.states[i] = Child(toggle.gameObject, _states[i]);
		}
		return toggle;
	}

	/// <summary>
	/// An entry of the multiplayer lists (MenuState's multiplayerItemPrefab): a one unit high
	/// collider for the scroll list, the match texts and the play button as a direct child.
	/// </summary>
	public static GameObject BuildMultiplayerItem()
	{
		GameObject root = Root("MultiplayerItem");
		// The BoxCollider goes on the root itself, not on a child, so the whole entry is one
		// collider.
		root.AddComponent<BoxCollider>();
		MultiplayerMenu item = root.AddComponent<MultiplayerMenu>();
		// The opponent, wins, losses and awaiting-turn texts share this Match child, so they can
		// be shown or hidden together.
		item.registeredMatchNode = Child(root, "Match");
		item.opponentName = Text(item.registeredMatchNode, "OpponentName", string.Empty);
		item.wins = Text(item.registeredMatchNode, "Wins", string.Empty);
		item.losses = Text(item.registeredMatchNode, "Losses", string.Empty);
		item.awaitingTurn = Text(item.registeredMatchNode, "AwaitingTurn", "ASSYNCH_AWAITING_TURN");
		item.facebookInfoTxt = Text(root, "FacebookInfo", string.Empty);
		item.playButton = Button(root, "PlayButton", "ASSYNCH_RACE");
		// includeInactive must be true because the root is inactive, and without it
		// GetComponentInChildren finds nothing; the only BravoText under the play button is its
		// Label.
		item.playButtonTxt = item.playButton.GetComponentInChildren<BravoText>(true);
		item.deleteMatchButton = Button(root, "DeleteButton", "DELETE");
		item.image = Child(root, "Image");
		return root;
	}
}
