/// <summary>
/// Holds one registered instance per type; each new registration replaces the previous one.
/// </summary>
public static class Facades<T> where T : class
{
	private static T instance;

	public static T Instance { get{ return instance;} }

	public static void Register(T facade)
	{
		instance = facade;
	}
}
