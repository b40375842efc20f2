/// <summary>
/// The plain alien: chases the nearest fish and eats it. Its prefabs come in three forms, the main
/// one and the smaller f1 and f2, whose parameters TestingData keeps apart.
/// </summary>
public class Sylvester : Enemies
{
	// The form as TestingData.GetParameter_Sylvester counts it: 3 main, 2 f1, 1 f2.
	public int level = 3;
}
