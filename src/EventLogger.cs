/*
 * Static slots for a username and per-key click times; both start null.
 */
using System;
using System.Collections.Generic;

public class EventLogger
{
	public static string Username = null;
	public static Dictionary<string, List<DateTime>> Clicks = null;
}
