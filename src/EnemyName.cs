/// <summary>
/// The aliens, as the level files name them; indexes the alien prefabs and their saved parameters.
/// </summary>
public enum EnemyName
{
	Sylvester,
	Balrog,
	Gus,
	Destructor,
	Ulysses,
	PsychoSquid,
	Bilaterus,
	Cyrax
}
