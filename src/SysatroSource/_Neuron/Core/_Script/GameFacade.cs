using DeepThought;

public class GameFacade : Neuron
{
	#region Public Statics
	public static bool IS_LOW_MEMORY_MODE = false;
	public static bool IS_DEMO_MODE = false;
	public static bool DO_ENABLE_UPGRADES = true;
	public static bool DO_ENABLE_INVITES = true;
	public static bool DO_ENABLE_SEASON_TWO_ALLIES = true;
	public static bool DO_ENABLE_SEASON_TWO_ARMOURS = true;
	public static bool DO_ENABLE_PACK_ONE_ARMOURS = true;
	public static bool DO_ENABLE_PACK_TWO_ARMOURS = true;
	public static bool DO_ENABLE_SEASON_TWO_WEAPONS = true;
	public static bool DO_ENABLE_PACK_ONE_WEAPONS = true;
	public static bool DO_ENABLE_PACK_TWO_WEAPONS = true;
	public static bool DO_ENABLE_SPORTS_PACK_WEAPONS = true;
	#endregion

	public GameFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters) { }

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		switch (messageItem.getName()) {
		case INITIALISE_STRING:
			Facades<GameFacade>.Register(this);
			break;
		default:
			break;
		}
	}
}
