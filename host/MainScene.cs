// The Main scene, built in code as the engine would load it.
public static class MainScene
{
	public static void Build()
	{
	}
}
