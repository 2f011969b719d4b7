// Stand-in for the InternetReachabilityVerifier plug-in: while its status is PendingVerification it sends
// one GET to its check address (a setting) and sets NetVerified on an answer, Error on a failure.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
	public enum Status { PendingVerification, NetVerified, Error }

	public static InternetReachabilityVerifier Instance { get; private set; }

	public Status status = Status.PendingVerification;
	public string checkUrl;
	WWW check;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (status != Status.PendingVerification)
			return;
		if (check == null)
			check = new WWW(checkUrl);
		else if (check.isDone)
		{
			status = check.error == null ? Status.NetVerified : Status.Error;
			check = null;
		}
	}
}
