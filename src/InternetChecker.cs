/*
 * Shows screenAviso whenever the reachability status is neither verified nor pending, while a
 * coroutine sets the status back to pending every 10 seconds.
 */
using UnityEngine;
using System.Collections;

public class InternetChecker : MonoBehaviour {

	public GameObject	screenAviso;
	
	void Start () {
		StartCoroutine(Loop());
	}
	
	void Update () {

		bool	temp = false;
		if(InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified || InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.PendingVerification){
			temp = true;
		}
		// While the status is pending the warning stays hidden.
		screenAviso.SetActive(!temp);

	}

	IEnumerator Loop () {
		while (true) {
			InternetReachabilityVerifier.Instance.status = 
				InternetReachabilityVerifier.Status.PendingVerification;
			yield return new WaitForSeconds(10);
		}
	}

}
