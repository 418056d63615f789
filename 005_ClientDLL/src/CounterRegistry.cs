/*
 * Keeps a single static map from string keys to integer counts.
 */
using System.Collections.Generic;

internal class CounterRegistry
{
	/// <summary>
	/// Starts null until a dictionary is assigned.
	/// </summary>
	internal static Dictionary<string, int> Counts;
}
