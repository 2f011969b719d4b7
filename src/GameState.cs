//Ordem das paginas em Scene_Start.gamePages
public enum GameState {
	PageLogin,
	PageCartao,
	PageInstrucoes,
	PageTipoSelect,
	PageCasa,
	PageComodo,
	PagePremio,
	PageResultado
}
