using Xunit;

// The rules that the play rests on: the day lock, the draw's hour, the house reset and the camera's limits.
public class RuleTests
{
	[Theory]
	[InlineData(0, true)]
	[InlineData(-1, false)]
	public void OpenHouse_LocksEveryRoomOnTheDayOfTheLastSave(int days, bool locked)
	{
		using Game game = new Game(Game.Row("1 0 0 0 0 0", Game.Day(days)));
		game.Play(1);
		Assert.Equal(locked, game.screen.Contains("[popupBloqueio]"));
		Assert.Equal(locked, game.screen.Contains("(Solteiro) off\n    selo: amanha"));
		Assert.Equal(locked, game.Do("click Sala").Contains("Sala is not interactable"));
	}

	[Fact]
	public void Chest_LosesBeforeThePrizeHour_AndLeavesThePrize()
	{
		using Game game = new Game("prize|" + Game.Day(0, "dd/MM/yyyy") + "|23h59");
		game.Play(1);
		game.Furnish("Sala");
		Assert.Contains("Nao foi desta vez.", game.Do("click Finalizar", "click Abrir"));
		Assert.StartsWith(Game.Day(0, "dd/MM/yyyy") + "@23h59@", game.Post("unity_requestSorteio.php", "f_campo1=" + Game.Day(0, "dd/MM/yyyy")));
	}

	[Fact]
	public void EndGame_ResetsTheHouseWhenAllSixRoomsAreDone()
	{
		using Game game = new Game(Game.Row("1 1 1 1 1 0", Game.Day(-1)));
		game.Play(1);
		game.Furnish("Externa");
		game.Do("click Finalizar", "click Abrir", "click Terminar");
		// Completing every room resets the type field and all six room marks to 0.
		Assert.StartsWith("7@A1@Maria Souza@3@0@0@0@0@0@0@0@", game.Post("unity_requestData.php", "f_campo0=7&f_campo1=3"));
		Assert.Contains("{\"comodos\":[{\"set1\":0,\"set2\":0,\"set3\":0,\"set4\":0,\"set5\":0},{", game.Post("unity_loadHouse.php", "f_campo0=7&f_campo1=3"));
	}

	[Fact]
	public void Camera_ZoomAndMoveStayWithinTheLimits()
	{
		using Game game = new Game();
		game.Play(1);
		string zoomed = game.Do("click Sala");
		// Zoom+ on entering the room changes nothing. Five Zoom- clicks each change the view, and
		// a sixth does not.
		Assert.Equal(zoomed, game.Do("click Zoom+"));
		for (int i = 0; i < 5; i++)
			Assert.NotEqual(zoomed, zoomed = game.Do("click Zoom-"));
		Assert.Equal(zoomed, game.Do("click Zoom-"));
		// A huge drag clamps the pivot at (15, 0, -15).
		Assert.Contains("pivot (15.0, 0.0, -15.0)", game.Do("click Mover", "mouse -900 900"));
	}
}
