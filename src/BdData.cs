/*
 * Serializable player record of integer and string fields, with strings starting empty; pontos is
 * the running score that AreaToArrastar adds object points to.
 */
using UnityEngine;

[System.Serializable]
public class BdData {

	public int id;
	public int cartao;
	public int fundo;
	public int casal;
	public int solteiro;
	public int sala;
	public int cozinha;
	public int banheiro;
	public int externa;
	public int nSorte;
	public int vBrinde;
	public int pontos;
	public int face;
	public string controle = string.Empty;
	public string nome = string.Empty;
	public string obs = string.Empty;
	public string origem = string.Empty;
	public string timeStamp = string.Empty;
	public string currentTimeStamp = string.Empty;

}
