// The start: plays the Unity player's part for scene "_Start" against the game server at the address
// given (Start http://127.0.0.1:PORT). It keeps the GameManager object, builds the scene in code as the
// Unity scene holds it, then reads typed commands, one a line, and prints the screen after each.
using System;
using System.Linq;
using System.Text;
using Nortavex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All state is static and set by Boot, so Boot must run before Do or Screen.
/// </summary>
public static class Host
{
	/// <summary>
	/// Help printed after an unknown verb or a line that fails to parse.
	/// </summary>
	public const string Commands = "type login|senha TEXT, card N, click BUTTON, drag FURNITURE SLOT, mouse DX DY, wait SECONDS, doset, sair";
	/// <summary>
	/// Room index r in BuildStart follows this order: index 2, "Sala", feeds comodosSala and
	/// btsSala.
	/// </summary>
	static readonly string[] rooms = { "Casal", "Solteiro", "Sala", "Cozinha", "Banheiro", "Externa" };
	/// <summary>
	/// Set by BuildStart while LoadScene runs; Do and Screen read it.
	/// </summary>
	static Scene_Start game;
	static GameObject[] overlays;

	public static void Main(string[] args)
	{
		// args[0] is the server's base address; the first screen prints before any input is read.
		Console.WriteLine(Boot(args[0]));
		// Ends at end of input or on a line that trims to "sair".
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "sair"; )
		{
			try
			{
				// A bad line prints the help: "card x" raises FormatException, "card" alone
				// IndexOutOfRangeException, and "type" on an unknown field NullReferenceException;
				// any other exception ends the program.
				Console.WriteLine(Do(line));
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
			{
				Console.WriteLine("commands: " + Commands);
			}
		}
	}

	// Points the settings at the server, creates the kept GameManager object and loads "_Start".
	public static string Boot(string server)
	{
		// Empties objects, coroutines, timers, requests and fades and zeroes the clock, so a
		// repeated Boot starts from an empty world.
		Runtime.Reset();
		// LoadScene calls the builder straight from this table, so the builder must be registered
		// first.
		Runtime.scenes["_Start"] = BuildStart;
		// Built before the load: AddComponent runs GameManager.Awake at once, which sets instance
		// and marks this object kept, so LoadScene spares it.
		GameObject kept = new GameObject("GameManager");
		GameManager manager = kept.AddComponent<GameManager>();
		manager.loginRequest = kept.AddComponent<RequestLogin>();
		// Each occurrence of the old host is swapped for server, so a path P under that host
		// becomes server + P; a path without it is left as is.
		manager.loginRequest.requestPath = manager.loginRequest.requestPath.Replace("https://www.game-service.example", server);
		manager.bdRequest = kept.AddComponent<WebRequests>();
		// Every public string field of WebRequests whose name starts with "url" gets the same
		// swap; each must be non-null here, since Replace on null throws.
		foreach (var url in typeof(WebRequests).GetFields().Where(f => f.Name.StartsWith("url") && f.FieldType == typeof(string)))
			url.SetValue(manager.bdRequest, ((string)url.GetValue(manager.bdRequest)).Replace("https://games.example", server));
		kept.AddComponent<InternetReachabilityVerifier>().checkUrl = server + "/";
		// Builds the scene synchronously, so game and overlays are set when Screen runs.
		SceneManager.LoadScene("_Start");
		return Screen();
	}

	public static string Do(string line)
	{
		// "type login ana maria" gives args login, ana, maria, and the field "login" gets "ana
		// maria".
		string[] words = line.Trim().Split(' ', 2);
		string[] args = words.Length > 1 ? words[1].Split(' ') : new string[0];
		string said = null;
		switch (words[0])
		{
			case "type":
				Named<InputField>(args[0]).text = string.Join(" ", args.Skip(1));
				break;
			case "card":
				game.dpCards.value = int.Parse(args[0]);
				break;
			case "click":
				// Uses the whole rest of the line, so names with spaces such as "Continuar casa"
				// work.
				Button button = Named<Button>(words[1]);
				// Off means its own flag is false or a CanvasGroup above it is closed; ?. skips
				// buttons built with no action.
				said = button == null ? "no button " + words[1] : !Interactable(button) ? words[1] + " is not interactable" : null;
				if (said == null)
					button.onClick?.Invoke();
				break;
			case "drag":
				// Names such as "movel3.2" repeat across the six room panels; Named takes the
				// first active one on an open page.
				UIBtObjeto furniture = Named<UIBtObjeto>(args[0]);
				said = furniture == null ? "no furniture " + args[0] : !Interactable(furniture.thisButton) ? args[0] + " is not interactable" : null;
				if (said == null)
				{
					AreaToArrastar slot = Named<AreaToArrastar>(args[1]);
					// An unknown slot gives (-999, -999), far from every slot built here, whose x
					// runs from -14 to 14 at y 0.
					PointerEventData e = new PointerEventData { position = slot != null ? slot.transform.position : new Vector3(-999, -999, 0), pressEventCamera = Camera.main };
					furniture.StartDrag();
					furniture.OnDrag(e);
					// Exactly one frame, without waiting for the network, runs between drag and
					// drop.
					Runtime.Frame();
					furniture.OnEndDrag(e);
				}
				break;
			case "mouse":
				// Press, move, release, one frame each: "mouse 50 -20" presses at (400, 300) and
				// releases at (450, 280).
				Input.mousePosition = new Vector3(400, 300, 0);
				Input.held = true;
				// heldBefore is still false from the last frame, so GetButtonDown is true in this
				// frame only.
				Runtime.Frame();
				Input.mousePosition = new Vector3(400 + float.Parse(args[0]), 300 + float.Parse(args[1]), 0);
				Runtime.Frame();
				Input.held = false;
				Runtime.Frame();
				break;
			case "wait":
				// Frames of 1/30 s run until the clock moves on by that much, each first waiting
				// up to 20 s for requests; "wait 1" runs about 30.
				Runtime.Wait(float.Parse(args[0]));
				break;
			case "doset":
				// The root AutoSetPoints that BuildStart adds; if none is active, auto is null and
				// the command throws.
				AutoSetPoints auto = UnityEngine.Object.FindObjectOfType<AutoSetPoints>();
				auto.doSet = true;
				Runtime.Call(auto, "OnValidate");
				break;
			default:
				said = "commands: " + Commands;
				break;
		}
		return (said == null ? "" : said + "\n") + Screen();
	}

	// The showing one of the live components of that name, an interactable one first.
	static T Named<T>(string name) where T : Component
	{
		// Exact name among components active in the hierarchy; those under no closed CanvasGroup
		// sort first, and the stable sort keeps creation order otherwise. "Sair" is on pages 4 and
		// 5, both active, so the one on an open page wins.
		return Runtime.FindActive<T>().Where(c => c.gameObject.name == name).OrderBy(c => Open(c.transform) ? 0 : 1).FirstOrDefault();
	}

	/// <summary>
	/// Walks to the root: a level is open when it has no CanvasGroup (null != false) or an
	/// interactable one.
	/// </summary>
	static bool Open(Transform t) => t == null || (t.GetComponent<CanvasGroup>()?.interactable != false && Open(t.parent));

	static bool Interactable(Selectable s) => s.interactable && Open(s.transform);

	// Runs frames until the requests are answered and the fades are done, then prints what shows.
	public static string Screen()
	{
		Runtime.Settle();
		StringBuilder s = new StringBuilder();
		// GameState values index gamePages; a value outside 0..7 prints only the header.
		int page = (int)GameManager.instance.currentState;
		s.AppendLine("== " + GameManager.instance.currentState + " ==");
		// Every page stays active, so only the current one is printed.
		if (page >= 0 && page < game.gamePages.Length)
			Dump(s, game.gamePages[page].transform, "");
		// canvas3d sits under groupCasas, so it shows only while that group is active.
		foreach (GameObject g in game.canvas3d.Concat(overlays).Where(g => g.activeInHierarchy))
		{
			s.AppendLine("[" + g.name + "]");
			Dump(s, g.transform, "  ");
		}
		if (game.groupCasas.activeInHierarchy)
		{
			foreach (Comodo c in Runtime.FindActive<Comodo>())
				s.AppendLine("room " + c.gameObject.name + ": " + string.Join(" ", new[] { c.set1, c.set2, c.set3, c.set4, c.set5 }.Select(set => set.First(o => o.activeSelf).name)) + (c.isComplete ? " (complete)" : ""));
			Transform pivot = game.cameraControls.cameraPivot, camera = game.cameraControls.cameraObject;
			s.AppendLine("camera: pivot " + pivot.position + " facing " + pivot.forward + ", camera " + camera.position);
		}
		return s.ToString();
	}

	/// <summary>
	/// A child with no description adds no indent, so furniture under moveisSala/viewport/content
	/// prints at the panel's level.
	/// </summary>
	static void Dump(StringBuilder s, Transform t, string indent)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject g = t.GetChild(i).gameObject;
			if (!g.activeSelf)
				continue;
			string line = Describe(g);
			if (line != null)
				s.AppendLine(indent + line);
			Dump(s, g.transform, line == null ? indent : indent + "  ");
		}
	}

	static string Describe(GameObject g)
	{
		// Text, InputField, Dropdown, Button, Image: the first one present decides the line; none
		// gives null.
		if (g.GetComponent<Text>() is Text text)
			return g.name + ": " + text.text;
		if (g.GetComponent<InputField>() is InputField field)
			return g.name + ": [" + field.text + "]";
		if (g.GetComponent<Dropdown>() is Dropdown dropdown)
			return g.name + ": " + string.Join(" | ", dropdown.options.Select((o, i) => i == dropdown.value ? "> " + o : o));
		// " selected" when its normal color equals colorSelected, (1, 0.6, 0); furniture adds its
		// points.
		if (g.GetComponent<Button>() is Button button)
			return "(" + g.name + ")" + (Interactable(button) ? "" : " off") + (button.colors.normalColor.Equals(game.cameraControls.colorSelected.normalColor) ? " selected" : "")
				+ (g.GetComponent<UIBtObjeto>() is UIBtObjeto furniture ? " " + furniture.thisObjectPoints + " pontos" : "");
		// The furniture's "bloqueio" images have no sprite, so they print nothing.
		if (g.GetComponent<Image>() is Image image && image.enabled && image.sprite != null)
			return g.name + ": " + image.sprite.name;
		return null;
	}

	static GameObject Make(string name, Transform parent, bool active = true)
	{
		GameObject g = new GameObject(name, typeof(RectTransform));
		g.transform.SetParent(parent);
		g.SetActive(active);
		return g;
	}

	static T Add<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

	static Text Label(string name, string text, Transform parent)
	{
		Text t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	static Button Bt(string name, Transform parent, Action click)
	{
		Button b = Add<Button>(name, parent);
		// click may be null, as for furniture buttons; Do's click then does nothing.
		b.onClick = click;
		return b;
	}

	static Sprite Art(string name) => new Sprite { name = name };

	// Scene "_Start", with the inspector fields filled as the Unity scene fills them.
	static void BuildStart()
	{
		Transform canvas = Make("Canvas", null).transform;
		game = Add<Scene_Start>("Scene_Start", null);
		// Page i is named after GameState i; the count of 8 has to match the enum.
		game.gamePages = Enumerable.Range(0, 8).Select(i => Add<CanvasGroup>(((GameState)i).ToString(), canvas)).ToArray();
		// Pages are never deactivated: all but the login page start transparent and closed, which
		// is what Named and Interactable check.
		foreach (CanvasGroup p in game.gamePages.Skip(1))
		{
			p.alpha = 0;
			p.interactable = p.blocksRaycasts = false;
		}
		Transform[] page = game.gamePages.Select(p => p.transform).ToArray();

		CameraControls cam = game.cameraControls = Add<CameraControls>("CameraControls", null);
		cam.colorNormal.normalColor = new Color(1, 1, 1);
		cam.colorSelected.normalColor = new Color(1, 0.6f, 0);
		cam.limitesX = new[] { -15f, 15f };
		cam.limitesZ = new[] { -15f, 15f };
		cam.limitesZoom = new[] { 0, 5 };
		game.cameraPivot = cam.cameraPivot = Make("CameraPivot", null).transform;
		cam.cameraObject = Add<Camera>("Main Camera", cam.cameraPivot).transform;
		// Pitched 45 degrees down, forward is (0, -0.7, 0.7), so from (0, 12, -12) the camera
		// points at the pivot.
		cam.cameraObject.localPosition = new Vector3(0, 12, -12);
		cam.cameraObject.Rotate(new Vector3(45, 0, 0));
		game.refCamera = Make("refCamera", null).transform;

		game.loginFields = new[] { Add<InputField>("login", page[0]), Add<InputField>("senha", page[0]) };
		game.btConfirmLogin = Bt("Entrar", page[0], game.DoLogin);
		Bt("Cadastre-se", page[0], game.OpenCadastro);
		Bt("Regulamento", page[0], game.OpenTermosCondicoes);
		Bt("Testar", page[0], game.GoToCardList);

		game.txtName = Add<Text>("nome", page[1]);
		// Shares the name "cartao" with a Text on page 3; Named tells them apart by type.
		game.dpCards = Add<Dropdown>("cartao", page[1]);
		game.btConfirmCard = Bt("Confirmar", page[1], game.DoSelectCard);

		Label("instrucoes", "Arraste os moveis para os comodos da casa e ganhe pontos.", page[2]);
		Bt("Continuar", page[2], game.DoEndInstrucoes);

		game.txtOla = Add<Text>("ola", page[3]);
		game.txtCardEnd = Add<Text>("cartao", page[3]);
		game.headerNameSelected = Add<Text>("tipo", page[3]);
		game.imageSelectedLevel = Add<Image>("imagem", page[3]);
		game.typesImages = new[] { Art("cidade"), Art("praia"), Art("campo") };
		game.btsSelectComodo = new[] { Bt("Anterior", page[3], () => game.ChangeSelectedType(-1)).gameObject, Bt("Proximo", page[3], () => game.ChangeSelectedType(1)).gameObject, Bt("Jogar", page[3], game.OpenCasa).gameObject };
		game.btsContinueComodo = new[] { Bt("Continuar casa", page[3], game.OpenCasa).gameObject };

		game.headerNameSelected1 = Add<Text>("casa", page[4]);
		Bt("Sair", page[4], game.Casa_Quit);
		Bt("Ajuda", page[4], () => game.Game_OpenAjuda(true));

		HouseController house = game.houseController = Add<HouseController>("HouseController", null);
		house.game = game;
		house.btFinalizar = Bt("Finalizar", page[5], game.EndComodo);
		Bt("Voltar", page[5], game.Game_Back);
		Bt("Sair", page[5], game.Game_Quit);
		Bt("Ajuda", page[5], () => game.Game_OpenAjuda(true));
		cam.btMover = new[] { Bt("Mover", page[5], cam.ClickMover) };
		cam.btRotacionar = new[] { Bt("Rotacionar", page[5], cam.ClickRotate) };
		cam.btMover[0].colors = cam.btRotacionar[0].colors = cam.colorNormal;
		Bt("Zoom+", page[5], cam.ZoomIn);
		Bt("Zoom-", page[5], cam.ZoomOut);
		game.txtPoints = new[] { Add<Text>("pontos", page[4]), Add<Text>("pontos", page[5]) };

		// The furniture of each room in a scroll list: page, panel, viewport, content, button.
		GameObject[] panels = new GameObject[6];
		// furniture[r][s] holds room r's two buttons for set s; "movel3.2" is set index 2, object
		// 2, worth 20 points.
		UIBtObjeto[][][] furniture = new UIBtObjeto[6][][];
		for (int r = 0; r < 6; r++)
		{
			panels[r] = Make("moveis" + rooms[r], page[5]);
			Transform content = Make("content", Make("viewport", panels[r].transform).transform).transform;
			furniture[r] = new UIBtObjeto[5][];
			for (int s = 0; s < 5; s++)
				furniture[r][s] = Enumerable.Range(1, 2).Select(o =>
				{
					Button b = Bt("movel" + (s + 1) + "." + o, content, null);
					UIBtObjeto f = b.gameObject.AddComponent<UIBtObjeto>();
					f.thisObjetSet = s;
					// Counts from 1, matching the slot children, where index 0 is "vazio".
					f.thisObjectIndex = o;
					f.thisObjectPoints = 10 * o;
					f.thisButton = b;
					f.thisRect = (RectTransform)b.transform;
					f.thisElement = b.gameObject.AddComponent<LayoutElement>();
					f.thisVisualBlocker = Add<Image>("bloqueio", b.transform);
					return f;
				}).ToArray();
		}
		house.groupBtComodo1 = new[] { panels[0] };
		house.groupBtComodo2 = new[] { panels[1] };
		house.groupBtComodo3 = new[] { panels[2] };
		house.groupBtComodo4 = new[] { panels[3] };
		house.groupBtComodo5 = new[] { panels[4] };
		house.groupBtComodo6 = new[] { panels[5] };

		// Three houses in one place, one shown at a time, each of six rooms of five slots.
		game.groupCasas = Make("Casas", null, false);
		game.casas = new GameObject[3];
		game.canvas3d = new GameObject[3];
		game.paredes = new GameObject[3];
		Comodo[][] comodos = new Comodo[3][];
		Transform[][] refs = new Transform[3][];
		UIBtSelectComodo[][] selects = rooms.Select(r => new UIBtSelectComodo[3]).ToArray();
		for (int h = 0; h < 3; h++)
		{
			Transform casa = (game.casas[h] = Make("Casa" + (h + 1), game.groupCasas.transform)).transform;
			game.paredes[h] = Make("paredes", casa);
			game.canvas3d[h] = Make("canvas3d", casa);
			comodos[h] = new Comodo[6];
			refs[h] = new Transform[6];
			for (int r = 0; r < 6; r++)
			{
				// x is -10, 0 or 10 by r % 3 and z is -5 or 5 by r / 3; r = 4, Banheiro, sits at
				// (0, 0, 5).
				Vector3 at = new Vector3(r % 3 * 10 - 10, 0, r / 3 * 10 - 5);
				Comodo c = comodos[h][r] = Add<Comodo>(rooms[r], casa);
				c.transform.position = at;
				(refs[h][r] = Make("ref" + rooms[r], casa).transform).position = at;
				GameObject[][] sets = new GameObject[5][];
				for (int s = 0; s < 5; s++)
				{
					AreaToArrastar slot = Add<AreaToArrastar>("slot" + (s + 1), c.transform);
					// Offsets -4 to 4 in steps of 2: Banheiro's slot5 is at (4, 0, 5).
					slot.transform.position = at + new Vector3(s * 2 - 4, 0, 0);
					slot.gameObject.AddComponent<BoxCollider>();
					slot.myComodo = c;
					slot.setTo = s;
					sets[s] = new[] { Make("vazio", slot.transform), Make("objeto1", slot.transform), Make("objeto2", slot.transform) };
				}
				c.set1 = sets[0];
				c.set2 = sets[1];
				c.set3 = sets[2];
				c.set4 = sets[3];
				c.set5 = sets[4];
				// The same arrays go to room r of every house, so the three houses share one
				// furniture list per room.
				c.btsSet1 = furniture[r][0];
				c.btsSet2 = furniture[r][1];
				c.btsSet3 = furniture[r][2];
				c.btsSet4 = furniture[r][3];
				c.btsSet5 = furniture[r][4];
				UIBtSelectComodo select = Add<UIBtSelectComodo>(rooms[r], game.canvas3d[h].transform);
				select.gameSystem = game;
				select.tipoComodo = r;
				select.thisButton = select.gameObject.AddComponent<Button>();
				select.thisButton.onClick = select.OnClick;
				select.imgButton = Add<Image>("selo", select.transform);
				select.opcoes = new[] { Art("completo"), Art("amanha") };
				selects[r][h] = select;
			}
		}
		house.comodosCasaA = comodos[0];
		house.comodosCasaB = comodos[1];
		house.comodosCasaC = comodos[2];
		game.refPosComodo = refs[0];
		game.refPosComodo2 = refs[1];
		game.refPosComodo3 = refs[2];
		Func<int, GameObject[]> room = r => comodos.Select(c => c[r].gameObject).ToArray();
		game.comodosCasal = room(0);
		game.comodosSolteiro = room(1);
		game.comodosSala = room(2);
		game.comodosCozinha = room(3);
		game.comodosBanheiro = room(4);
		game.comodosExterna = room(5);
		game.btsCasal = selects[0];
		game.btsSolteiro = selects[1];
		game.btsSala = selects[2];
		game.btsCozinha = selects[3];
		game.btsBanheiro = selects[4];
		game.btsExterna = selects[5];

		game.bau = Add<Image>("bau", page[6]);
		game.bau.sprite = Art("bau fechado");
		game.bauAberto = Art("bau aberto");
		Bt("Abrir", page[6], game.DoSorteio);
		game.winScreens = new[] { Make("Ganhou", page[7], false) };
		game.loseScreens = new[] { Make("Perdeu", page[7], false) };
		Label("mensagem", "Parabens! Voce ganhou um vale-brinde.", game.winScreens[0].transform);
		Label("mensagem", "Nao foi desta vez.", game.loseScreens[0].transform);
		foreach (GameObject screen in game.winScreens.Concat(game.loseScreens))
		{
			Bt("Compartilhar", screen.transform, game.Compartilhar);
			Bt("Terminar", screen.transform, game.EndGame);
		}

		game.blocker = Make("blocker", canvas, false);
		game.popupLoginFailed = Make("popupLoginFailed", canvas, false);
		Label("mensagem", "Login ou senha incorretos.", game.popupLoginFailed.transform);
		game.popupBloqueio = Make("popupBloqueio", canvas, false);
		Label("mensagem", "Voce ja jogou hoje. Volte amanha!", game.popupBloqueio.transform);
		Bt("OK", game.popupBloqueio.transform, () => game.popupBloqueio.SetActive(false));
		game.telasAjuda = new[] { Make("ajuda", canvas, false) };
		Label("mensagem", "Escolha um comodo, arraste os moveis e finalize para abrir o bau.", game.telasAjuda[0].transform);
		Bt("Fechar ajuda", game.telasAjuda[0].transform, () => game.Game_OpenAjuda(false));
		InternetChecker checker = Add<InternetChecker>("InternetChecker", null);
		checker.screenAviso = Make("aviso", canvas, false);
		Label("mensagem", "Sem conexao com a internet.", checker.screenAviso.transform);
		// All 6 * 5 * 2 = 60 furniture buttons, room by room, then set by set.
		Add<AutoSetPoints>("AutoSetPoints", null).bts = furniture.SelectMany(r => r).SelectMany(s => s).ToArray();
		overlays = new[] { game.blocker, game.popupLoginFailed, game.popupBloqueio, game.telasAjuda[0], checker.screenAviso };
	}
}
