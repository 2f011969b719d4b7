/*
 * Keeps one GameManager alive across scene loads: Awake puts it in instance and marks its object
 * kept.
 */
using UnityEngine;

namespace Nortavex
{
	public class GameManager : MonoBehaviour {

		public static GameManager instance;

		public PlayerData playerData = new PlayerData();
		public GameState currentState;
		public RequestLogin loginRequest;
		public WebRequests bdRequest;

		void Awake(){
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
}
