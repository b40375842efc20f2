/// <summary>
/// The pets in unlock order; indexes petPrefabs, PlayerData.upgradePet and the pet buttons. 0-4 have
/// upgrades, Presto has its own unlock, and Guppy is only a form Presto can take.
/// </summary>
public enum PetName
{
	Stinky,
	Niko,
	Itchy,
	Prego,
	Zorf,
	Clyde,
	Vert,
	Rufus,
	Meryl,
	Wadsworth,
	Seymour,
	Shrapnel,
	Gumbo,
	Blip,
	Rhubarb,
	Nimbus,
	Amp,
	Gash,
	Angie,
	Presto,
	Guppy
}
