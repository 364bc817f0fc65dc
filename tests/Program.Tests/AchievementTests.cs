/*
 * Checks that achievement progress, driven by statistics, shows up in the UI. The first test loads
 * the MenuScreens group and reads the Achievements dock that results: the text, layout offsets and
 * sub-requirement rows of each entry, which refresh after every stat change and engine step. The
 * second test drives AchievementBar directly on a small object tree built from markup, first
 * part-way and then complete.
 */
using DeepThought;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	/// <summary>
	/// Reads the Text of the neuron at a slash-separated path below the dock, for short asserts.
	/// </summary>
	private static string Text(Neuron dock, string path)
	{
		return dock.getNeuron(path).Text;
	}

	[Fact]
	public void AchievementListIsBuiltFromTheLoaderTemplateShowsProgressAndTicksSubRequirements()
	{
		ProfileScene.Start();
		DeepThoughtBehaviour.Instance.loadResourceGroup("MenuScreens", null);
		Engine.Step();
		Neuron dock = Facades<GUILayoutFacade>.Instance.GetDock("Achievements");
		StatisticsFacade statistics = Facades<StatisticsFacade>.Instance;

		// Each entry is named after its achievement key, and its children are reached by path from
		// there.
		Assert.Equal("FollowerOfFashion", Text(dock, "FollowerOfFashion/AchievementName/textid"));
		// The y offset is stored as text, so it is compared with the string "132".
		Assert.Equal("132", Text(dock, "TeamPlayer/bounds/yoffset"));
		// Collector lists each sub-requirement under Subs as its key plus a tick box, empty while
		// unmet; HatTrick is expected to have no Subs node at all.
		Assert.Equal("TeamPlayer[ ]", Text(dock, "Collector/Subs/TeamPlayer/textid"));
		Assert.Null(dock.tryGetNeuron("HatTrick/Subs"));
		// Two teammates tried give 50%, so TeamPlayer needs four here. Each stat change is
		// followed by a step before its effect is read.
		statistics.modifyStat("Global", "teammatesTried", 2f);
		Engine.Step();
		Assert.Equal("50%", Text(dock, "TeamPlayer/AchievementProgress/textid"));
		statistics.modifyStat("Global", "teammatesTried", 2f);
		Engine.Step();

		// At four of four the entry reads 100% and swaps in the unlocked icon. The same completion
		// shows inside Collector: its tick box fills and its progress reads 33%.
		Assert.Equal("100%", Text(dock, "TeamPlayer/AchievementProgress/textid"));
		Assert.Equal("Textures/Achievements/achiunlocked", Text(dock, "TeamPlayer/CompletedIcon/image"));
		Assert.Equal("33%", Text(dock, "Collector/AchievementProgress/textid"));
		Assert.Equal("TeamPlayer[X]", Text(dock, "Collector/Subs/TeamPlayer/textid"));
	}

	[Fact]
	public void AchievementBarShowsProgressThenCompletion()
	{
		ProfileScene.Start();
		// The bar is built from markup that holds only the children the asserts read: name,
		// progress, description, percent and tick.
		GUIObject root = Neuron.generate("<uiobj name=\"Bar\"><uiobj name=\"AchNameLabel\"/><uiobj name=\"ProgressLabel\"/>"
			+ "<uiobj name=\"AchDescriptionLabel\"/><uiobj name=\"percentLbl\"/><uiobj name=\"tickIcon\"/></uiobj>") as GUIObject;
		GUIEd_Object bar = new GUIEd_Object(root);
		Achievement achievement = Facades<AchievementsFacade>.Instance.GetAchievementByKey("TeamPlayer");
		// One teammate tried, against the four that TeamPlayer needs, gives 25. ProgressLabel
		// holds only the number; the percent sign label stays visible beside it.
		Facades<StatisticsFacade>.Instance.modifyStat("Global", "teammatesTried", 1f);

		new AchievementBar(bar).displayAchievement(achievement);
		Assert.Equal("25", bar.GetGUIObject("ProgressLabel").textid);
		Assert.True(bar.GetGUIObject("percentLbl").isVisible);
		// Marking the achievement complete and showing it again with a new bar hides the percent
		// label and shows the tick instead.
		achievement.HasCompleted = true;
		new AchievementBar(bar).displayAchievement(achievement);

		Assert.False(bar.GetGUIObject("percentLbl").isVisible);
		Assert.True(bar.GetGUIObject("tickIcon").isVisible);
	}
}
