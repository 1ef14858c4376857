// The five level scenes, built in code as the engine would load them; one builder, the name and
// intro sprite differ.
public static class LevelScene
{
	public static void Build(string name)
	{
	}
}
