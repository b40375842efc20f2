using UnityEngine;

/// <summary>
/// The prefabs the scenes and scripts use, made once before the first scene as inactive templates.
/// Each kind's file fills its part.
/// </summary>
static partial class Prefabs
{
	/// <summary>Fish by FishName, pets by PetName, aliens by EnemyName.</summary>
	public static GameObject[] Fish, Pets, Aliens;

	public static void Create()
	{
		CreateFish();
		CreatePets();
		CreateAliens();
		CreateOthers();
	}

	static partial void CreateFish();
	static partial void CreatePets();
	static partial void CreateAliens();
	static partial void CreateOthers();
}
