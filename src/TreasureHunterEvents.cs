/// <summary>
/// The treasure hunt's message names, shared by their senders and listeners.
/// </summary>
public class TreasureHunterEvents
{
	public const string SHARKS_FLEEING			= "SHARKS_FLEEING";
	public const string EVENT_AIR_COLLECTED 	= "AIR_COLLECTED";
	public const string EVENT_AIR_EMPTY 		= "AIR_EMPTY";
	public const string EVENT_AIR_DROPPED 		= "AIR_DROPPED";
	public const string EVENT_FOUND_ALL_TREASURES = "FOUND_ALL_TREASURES";
	public const string EVENT_FOUND_TREASURE = "FOUND_TREASURES";
}
