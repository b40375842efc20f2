/// <summary>
/// The tank's mode. Adventure, Normal, Cruise and Free are names of the one peaceful mode, so they
/// compare equal; Battle is the mode while aliens are in the tank.
/// </summary>
public enum Mode
{
	Normal = 0,
	Adventure = Normal,
	Cruise = Normal,
	Free = Normal,
	Battle = 1
}
