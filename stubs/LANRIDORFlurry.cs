// Stand-in for the Flurry analytics service: events are printed, nothing is sent.
using UnityEngine;

public class LANRIDORFlurry : MonoBehaviour
{
	public static LANRIDORFlurry Instance {
		get { return FindObjectOfType<LANRIDORFlurry> (); }
	}

	public void pSetEventStr (string eventName)
	{
		print ("analytics " + eventName);
	}

	public void pSetEventKeyVal (string eventName, string value)
	{
		print ("analytics " + eventName + ": " + value);
	}
}
