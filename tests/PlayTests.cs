using UnityEngine.SceneManagement;
using Xunit;

// One test for each thing a player does, played through the scene that the start builds and the server stand-in.
public class PlayTests
{
	[Fact]
	public void Start_ShowsLogin_ThenTheCardPageWhileTheLoginIsKept()
	{
		using Game game = new Game();
		Assert.StartsWith("== PageLogin ==", game.screen);
		// After a test login, reloading the start scene must open the card page instead of the
		// login page. That only happens if the logged-in player survives the scene load.
		game.Do("click Testar");
		SceneManager.LoadScene("_Start");
		Assert.StartsWith("== PageCartao ==", Host.Screen());
	}

	[Fact]
	public void LoginForm_EntrarStaysOffUntilBothFieldsHoldText()
	{
		using Game game = new Game();
		// With only the login typed, the click on Entrar is refused.
		Assert.Contains("Entrar is not interactable", game.Do("type login maria", "click Entrar"));
		// A button name followed straight by a newline, with no "off", means the button is now
		// enabled.
		Assert.Contains("(Entrar)\n", game.Do("type senha x"));
	}

	[Fact]
	public void Login_ShowsTheNameAndCards()
	{
		using Game game = new Game();
		game.Do("type login maria", "type senha maria123", "click Entrar");
		Assert.Contains("nome: Bem vindo(a) Maria Souza", game.screen);
		Assert.Contains("xxxx.xxxx.xxxx. 1234 | xxxx.xxxx.xxxx. 9876", game.screen);
	}

	[Fact]
	public void Login_WrongPasswordOrNoAnswer_ShowsThePopupForFiveSeconds()
	{
		using Game game = new Game();
		Assert.Contains("[popupLoginFailed]", game.Do("type login maria", "type senha errada", "click Entrar"));
		Assert.StartsWith("== PageLogin ==", game.screen);
		// The popup is still up at 4.5 seconds and gone at 5.1, which brackets its five-second
		// life.
		Assert.Contains("[popupLoginFailed]", game.Do("wait 4.5"));
		Assert.DoesNotContain("popupLoginFailed", game.Do("wait 0.6"));
		game.StopServer();
		// With the server stopped, the login request gets no answer. It must show the same failure
		// popup and must also clear the blocker.
		Assert.Contains("[popupLoginFailed]", game.Do("type senha maria123", "click Entrar"));
		Assert.DoesNotContain("[blocker]", game.screen);
	}

	[Fact]
	public void TestLogin_ShowsTheTestPlayersTwoCards()
	{
		using Game game = new Game();
		Assert.Contains("Testador 1", game.Do("click Testar"));
		Assert.Contains("xxxx.xxxx.xxxx. 1234 | xxxx.xxxx.xxxx. 5678", game.screen);
	}

	[Fact]
	public void SignUpAndTerms_OpenTheirAddresses()
	{
		using Game game = new Game();
		string printed = game.Printed("click Cadastre-se", "click Regulamento");
		Assert.Contains("OpenURL https://www.promo-site.example/cadastro.aspx?origem=Cadastro_APP", printed);
		Assert.Contains("OpenURL https://www.promo-site.example/regulamento2.aspx", printed);
	}

	[Fact]
	public void ChooseCard_FetchesTheRowAndRestoresTheHouse()
	{
		using Game game = new Game();
		// Saves a house for player 7 and card 3 (the same fields `Row` writes) before logging in.
		// Room index 1 gets its second slot set to piece 2.
		game.Post("unity_saveHouse.php", "f_campo0=7&f_campo1=3&f_campo2={\"comodos\":[{},{\"set2\":2},{},{},{},{}]}");
		Assert.StartsWith("== PageInstrucoes ==", game.Do("type login maria", "type senha maria123", "click Entrar", "card 1", "click Confirmar"));
		Assert.Contains("60 </color></size> pontos", game.Do("click Continuar"));
		// The saved set2 of 2 comes back as objeto2 in Solteiro's second slot, so room index 1 is
		// Solteiro.
		Assert.Contains("room Solteiro: vazio objeto2 vazio", game.Do("click Continuar casa"));
	}

	[Fact]
	public void LevelSelect_GreetsAndCyclesTheTypes()
	{
		using Game game = new Game();
		game.Play(2, false);
		Assert.Contains("ola: Maria Souza,", game.screen);
		// Card 2 is the one ending 9876, and it has no points yet.
		Assert.Contains("<size=24><color=#FF8E10FF> 0 </color></size> pontos e esta participando com o cartão de final <size=24><color=#FF8E10FF> 9876 </color>", game.screen);
		Assert.Contains("tipo: CIDADE", game.screen);
		Assert.DoesNotContain("Continuar casa", game.screen);
		// The types cycle CIDADE, PRAIA, CAMPO and wrap back to CIDADE, and Anterior wraps the
		// other way.
		Assert.Contains("tipo: PRAIA", game.Do("click Proximo"));
		Assert.Contains("tipo: CAMPO", game.Do("click Proximo"));
		Assert.Contains("tipo: CIDADE", game.Do("click Proximo"));
		Assert.Contains("tipo: CAMPO", game.Do("click Anterior"));
		Assert.Contains("imagem: campo", game.screen);
	}

	[Fact]
	public void LevelSelect_SavedHouseType_ShowsOnlyTheContinueButton()
	{
		using Game game = new Game(Game.Row("0 0 0 0 0 0", Game.Day(-3)).Replace("@3@1@", "@3@2@"));
		game.Play(1, false);
		Assert.Contains("(Continuar casa)", game.screen);
		Assert.DoesNotContain("(Jogar)", game.screen);
		Assert.Contains("tipo: PRAIA", game.screen);
	}

	[Fact]
	public void OpenHouse_FreesTheRoomsAndMarksTheCompletedOnes()
	{
		using Game game = new Game();
		game.Play(1);
		Assert.Contains("casa: Casa na Cidade", game.screen);
		// With the seed save, Casal is off and carries the completo seal, while Solteiro stays
		// free.
		Assert.Contains("(Casal) off\n    selo: completo\n  (Solteiro)\n", game.screen);
		Assert.DoesNotContain("popupBloqueio", game.screen);
	}

	[Fact]
	public void OpenRoom_MovesTheCameraAndShowsItsPanelAndData()
	{
		using Game game = new Game();
		// The saved set1 of 1 in Solteiro should show as objeto1 in its first slot.
		game.Post("unity_saveHouse.php", "f_campo0=7&f_campo1=3&f_campo2={\"comodos\":[{},{\"set1\":1},{},{},{},{}]}");
		game.Play(1);
		game.Do("click Solteiro");
		Assert.StartsWith("== PageComodo ==", game.screen);
		Assert.Contains("camera: pivot (0.0, 0.0, -5.0)", game.screen);
		Assert.Contains("room Solteiro: objeto1 vazio vazio vazio vazio\ncamera", game.screen);
		// Both pieces for the filled first slot are off, while the second slot's pieces stay
		// available.
		Assert.Contains("(movel1.1) off 10 pontos\n(movel1.2) off 20 pontos\n(movel2.1) 10 pontos", game.screen);
		// Splitting on the name gives two parts, so movel1.1 is listed exactly once.
		Assert.Equal(2, game.screen.Split("(movel1.1)").Length);
	}

	[Fact]
	public void Furnish_RightSlotShowsTheObjectAndScores_WrongSlotChangesNothing()
	{
		using Game game = new Game();
		game.Play(1);
		game.Do("click Sala");
		// Dropping a piece on the wrong slot leaves the score at 60 and the room empty.
		Assert.Contains("pontos: 60", game.Do("drag movel1.2 slot2"));
		Assert.Contains("room Sala: vazio vazio", game.screen);
		game.Do("drag movel1.2 slot1");
		// On the right slot, piece 1.2 adds its 20 points: 60 + 20 = 80.
		Assert.Contains("pontos: 80", game.screen);
		Assert.Contains("room Sala: objeto2 vazio", game.screen);
		Assert.Contains("(movel1.1) off", game.screen);
		Assert.Contains("(Finalizar) off", game.screen);
		// Finalizar turns on only after all five slots hold a piece.
		Assert.Contains("(Finalizar)\n", game.Do("drag movel2.1 slot2", "drag movel3.1 slot3", "drag movel4.1 slot4", "drag movel5.1 slot5"));
	}

	[Fact]
	public void Camera_TogglesMoveAndRotate_AndFollowsTheMouse()
	{
		using Game game = new Game();
		game.Play(1);
		game.Do("click Sala", "click Mover");
		Assert.Contains("(Mover) selected", game.screen);
		Assert.Contains("pivot (5.0, 0.0, -10.0)", game.Do("mouse 30 30"));
		game.Do("click Rotacionar");
		Assert.Contains("(Mover)\n(Rotacionar) selected", game.screen);
		// In rotate mode a horizontal drag must turn the camera away from facing straight along
		// +z.
		Assert.DoesNotContain("facing (0.0, 0.0, 1.0)", game.Do("mouse 30 0"));
		// Clicking Rotacionar a second time deselects it.
		Assert.Contains("(Rotacionar)\n", game.Do("click Rotacionar"));
	}

	[Fact]
	public void Help_OpensAndCloses()
	{
		using Game game = new Game();
		game.Play(1);
		Assert.Contains("[ajuda]", game.Do("click Ajuda"));
		Assert.DoesNotContain("[ajuda]", game.Do("click Fechar ajuda"));
	}

	[Fact]
	public void BackAndQuit_SaveTheHouse()
	{
		using Game game = new Game();
		game.Play(1);
		game.Do("click Sala", "drag movel1.1 slot1", "click Voltar");
		Assert.StartsWith("== PageCasa ==", game.screen);
		// Voltar saves the house, so the server already holds set1 = 1 before the game leaves the
		// room.
		Assert.Contains("{\"set1\":1,\"set2\":0", game.Post("unity_loadHouse.php", "f_campo0=7&f_campo1=3"));
		game.Do("click Sala", "drag movel2.2 slot2", "click Sair");
		Assert.StartsWith("== PageCartao ==", game.screen);
		// Sair from a room also saves (set2 = 2 from movel2.2) before going back to the card page.
		Assert.Contains("{\"set1\":1,\"set2\":2", game.Post("unity_loadHouse.php", "f_campo0=7&f_campo1=3"));
	}

	[Fact]
	public void LeaveHouse_GoesBackToTheLevelSelect()
	{
		using Game game = new Game();
		game.Play(1);
		Assert.StartsWith("== PageTipoSelect ==", game.Do("click Sair"));
	}

	[Fact]
	public void Chest_WinsOnAPrizeDayAndTheServerKeepsTheWin()
	{
		using Game game = new Game("prize|" + Game.Day(0, "dd/MM/yyyy") + "|00h00");
		game.Play(1);
		game.Furnish("Sala");
		Assert.StartsWith("== PagePremio ==", game.Do("click Finalizar"));
		Assert.Contains("Parabens! Voce ganhou", game.Do("click Abrir"));
		// Once the win is taken, the server answers "Perdeu" for the same day, so the prize is
		// used up.
		Assert.Equal("Perdeu", game.Post("unity_requestSorteio.php", "f_campo1=" + Game.Day(0, "dd/MM/yyyy")));
	}

	[Fact]
	public void EndGame_SavesTheCountersAndGoesBackToTheStart()
	{
		using Game game = new Game();
		game.Play(1);
		game.Furnish("Sala");
		game.Do("click Finalizar", "click Abrir", "click Terminar");
		Assert.StartsWith("== PageCartao ==", game.screen);
		// The room marks now read 1 0 1 0 0 0. Points rise from 60 by five 10-point pieces to 110,
		// and the save date is today.
		Assert.StartsWith("7@A1@Maria Souza@3@1@1@0@1@0@0@0@2@0@110@@0@app@" + Game.Day(0, "yyyy-MM-dd"), game.Post("unity_requestData.php", "f_campo0=7&f_campo1=3"));
		Assert.Contains("{\"set1\":1,\"set2\":1,\"set3\":1,\"set4\":1,\"set5\":1}", game.Post("unity_loadHouse.php", "f_campo0=7&f_campo1=3"));
	}

	[Fact]
	public void Share_PostsAndAddsALuckyNumber()
	{
		using Game game = new Game();
		game.Play(1);
		game.Furnish("Sala");
		// Sharing prints the share line and then goes back to the card page.
		Assert.Contains("Facebook share: http://www.promo.example/site/default.aspx", game.Printed("click Finalizar", "click Abrir", "click Compartilhar"));
		Assert.StartsWith("== PageCartao ==", game.screen);
		// Compared with the end-game row, the counter is 3 instead of 2 and the lucky-number field
		// goes from 0 to 1.
		Assert.StartsWith("7@A1@Maria Souza@3@1@1@0@1@0@0@0@3@0@110@@1@app@", game.Post("unity_requestData.php", "f_campo0=7&f_campo1=3"));
	}

	[Fact]
	public void NoInternet_ShowsTheWarningUntilTheServerAnswers()
	{
		using Game game = new Game();
		Assert.DoesNotContain("[aviso]", game.screen);
		game.StopServer();
		// With the server down, the warning shows within ten seconds, and it clears once the
		// server answers again.
		Assert.Contains("[aviso]", game.Do("wait 10"));
		game.StartServer();
		Assert.DoesNotContain("[aviso]", game.Do("wait 10"));
	}

	[Fact]
	public void Editor_DoSetDoublesTheFurniturePoints()
	{
		using Game game = new Game();
		game.Play(1);
		// doset doubles every piece's points, 10 to 20 and 20 to 40.
		game.Do("click Sala", "doset");
		Assert.Contains("(movel1.1) 20 pontos\n(movel1.2) 40 pontos", game.screen);
		// So piece 1.2 now adds 40: 60 + 40 = 100.
		Assert.Contains("pontos: 100", game.Do("drag movel1.2 slot1"));
	}
}
