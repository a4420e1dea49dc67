// Stand-in for the NerdFlurry analytics plug-in: prints each session change and event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NerdFlurry
{
	public void StartSession(string apiKey) { Debug.Log("[Flurry] session started"); }
	public void EndSession() { Debug.Log("[Flurry] session ended"); }
	/// <summary>
	/// The timed flag is ignored here, whereas Flurry times such an event until EndTimedEvent.
	/// </summary>
	public void LogEvent(string name, bool timed) { Debug.Log("[Flurry] event " + name); }
	public void LogEvent(string name, Dictionary<string, string> parameters, bool timed) { Debug.Log("[Flurry] event " + name + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}"); }
	public void EndTimedEvent(string name) { Debug.Log("[Flurry] timed event ended " + name); }
}
