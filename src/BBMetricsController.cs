using System;

/// <summary>
/// Metric events are printed to standard output: the analytics service is not part of this game.
/// </summary>
public class BBMetricsController
{
	public static void logEvent(string eventKey)
	{
		Console.WriteLine("metric event: " + eventKey);
	}
	
	public static void logEvent(string eventKey, string param)
	{
		Console.WriteLine("metric event: " + eventKey + " (" + param + ")");
	}
}
