/*
 * Keeps per-player statistics under a currentPlayer child node, grouped by category and then by
 * stat name. The initialise message registers the facade and fetches currentPlayer. Until that
 * message arrives, currentPlayer is null. After it, callers read or adjust stats through Statistic
 * wrappers built on each call.
 */
using DeepThought;

public class StatisticsFacade : Neuron
{
	private const string CURRENT_PLAYER_NEURON_NAME = "currentPlayer";

	private Neuron currentPlayer = null;

	public StatisticsFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
	{
	}

	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
		base.onMessage(messageItem, resultItem);
		switch(messageItem.getName())
		{
		case INITIALISE_STRING:
			intialise();
			break;
		default:
			break;
		}
	}

	private void intialise()
	{
		Facades<StatisticsFacade>.Register(this);
		currentPlayer = this.VerifyProperty(CURRENT_PLAYER_NEURON_NAME, string.Empty);
	}

	public Statistic getStatisticForCurrentPlayer(string category, string statName)
	{
		// The category is requested with an empty default and the stat with "0", so a stat that
		// was never touched starts as zero.
		return new Statistic(currentPlayer.VerifyProperty(category, string.Empty).VerifyProperty(statName, "0"));
	}

	public void modifyStat(string category, string statName, float amount)
	{
		getStatisticForCurrentPlayer(category, statName).modifyStat(amount);
	}

	public void mergeCurrentPlayerStatistics(string statisticsXml, bool isFromSave)
	{
		merge(statisticsXml);
	}

	public string getCurrentPlayerStatisticsAsEscapedString(char openBracket, char closeBracket, char quotationMark)
	{
		// Swaps each <, > and " for the given characters: with ( ) and ', <a v="1"/> becomes (a
		// v='1'/).
		return currentPlayer.toXml().Replace('<', openBracket).Replace('>', closeBracket).Replace('"', quotationMark);
	}

	public Neuron GetChangeLogRoot(string statisticsXml)
	{
		return Neuron.generate(statisticsXml);
	}
}
