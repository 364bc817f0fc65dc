/*
 * Checks how LevelSettingsFacade orders levels and categories for a freshly started profile, how
 * it locks levels against game progress, and how it computes wave progress, sub-waves, power
 * levels and wave locks.
 */
using Xunit;

public class LevelSettingsTests
{
	[Fact]
	public void LevelsAreReadSortedByUnlockThenLevelOrderAndDisabledOnesSkipped()
	{
		ProfileScene.Start();
		LevelSettingsFacade levels = Facades<LevelSettingsFacade>.Instance;

		Assert.Equal(new[] { "City", "Stadium", "ShoppingMall", "Spaceport", "Scrapyard", "Sewers" }, levels.getLevelNames());
		Assert.Equal(new[] { "default", "levelPackThree", "levelPackOne" }, levels.getLevelCategories());
		Assert.Equal(new[] { "Stadium" }, levels.getLevelNames("levelPackThree"));
		Assert.Equal("Level_Spaceport", levels.getLevelSettings(4).sceneId);
		// Scrapyard unlocks at a game progress somewhere between 0.3 and 0.4.
		Assert.True(levels.getIsLevelLocked("Scrapyard", 0.3f));
		Assert.False(levels.getIsLevelLocked("Scrapyard", 0.4f));
	}

	[Fact]
	public void WaveMathsAndWaveLocksFollowTheLevelsProgress()
	{
		ProfileScene.Start();
		LevelSettingsFacade levels = Facades<LevelSettingsFacade>.Instance;
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;

		Assert.Equal(5f, levels.getTotalProgressRequiredForLevel("City"));
		Assert.Equal(30f, levels.getTotalProgressRequiredForGame());
		Assert.Equal(2.5f, levels.getWaveByProgress("City", 2.5f));
		Assert.Equal(2, levels.getWaveSettings("City", 4).getWaveDefinition().waveSubWaves);
		Assert.Equal(150f, levels.getWaveSettings("City", 0).getPowerLevelForLevel(1));
		Assert.Equal(600f, levels.getWaveSettings("City", 3).getPowerLevelForLevel(2));

		Assert.True(player.getIsWaveLocked(3, "City"));
		// Adding 2 progress to City unlocks wave 3 but not wave 4. Progress 2 of the 5 required
		// gives the 0.4 decimal.
		Facades<StatisticsFacade>.Instance.modifyStat("City", "progress", 2f);
		Assert.False(player.getIsWaveLocked(3, "City"));
		Assert.True(player.getIsWaveLocked(4, "City"));
		Assert.Equal(0.4f, player.getLevelProgressAsDecimal("City"));
	}
}
