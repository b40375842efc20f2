/// <summary>
/// The fish a level can start with, in the order of GamePlayController.fishPrefabs.
/// </summary>
public enum FishName
{
	Guppy,
	Breeder,
	Carnivore,
	Ultravore,
	StarCatcher,
	GuppyCruncher,
	FinalBossFish
}
