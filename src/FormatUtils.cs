using System.Collections.Generic;

/// <summary>
/// Durations in seconds as text. A negative duration counts as 0.
/// </summary>
public static class FormatUtils
{
	private static readonly long[] _unitSeconds = { 86400, 3600, 60, 1 };
	private static readonly string[] _unitShort = { "d", "h", "m", "s" };
	private static readonly string[] _unitLong = { "day", "hour", "minute", "second" };

	private static long[] split(long secs)
	{
		long[] amounts = new long[_unitSeconds.Length];
		long rest = secs < 0 ? 0 : secs;
		for (int i = 0; i < _unitSeconds.Length; i++)
		{
			amounts[i] = rest / _unitSeconds[i];
			rest %= _unitSeconds[i];
		}
		return amounts;
	}

	/// <summary>
	/// At most parts units, from the largest one that is not 0: 3900 with 2 gives "1h 5m".
	/// </summary>
	public static string TimeConcise(long secs, int parts)
	{
		long[] amounts = split(secs);
		int first = 0;
		while (first < amounts.Length - 1 && amounts[first] == 0)
		{
			first++;
		}
		List<string> result = new List<string>();
		for (int i = first; i < amounts.Length && result.Count < parts; i++)
		{
			result.Add(amounts[i] + _unitShort[i]);
		}
		return string.Join(" ", result.ToArray());
	}

	/// <summary>
	/// Hours, minutes and seconds: 3900 gives "01:05:00".
	/// </summary>
	public static string TimeDigital(long secs)
	{
		if (secs < 0)
		{
			secs = 0;
		}
		return string.Format("{0:00}:{1:00}:{2:00}", secs / 3600, secs / 60 % 60, secs % 60);
	}

	/// <summary>
	/// Every unit that is not 0, spelled out: 3900 gives "1 hour 5 minutes".
	/// </summary>
	public static string TimeFull(long secs)
	{
		long[] amounts = split(secs);
		List<string> result = new List<string>();
		for (int i = 0; i < amounts.Length; i++)
		{
			if (amounts[i] > 0)
			{
				result.Add(amounts[i] + " " + _unitLong[i] + (amounts[i] == 1 ? "" : "s"));
			}
		}
		if (result.Count == 0)
		{
			return "0 seconds";
		}
		return string.Join(" ", result.ToArray());
	}
}
