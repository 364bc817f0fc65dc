using System.IO;
using DeepThought;
using UnityEngine;
using Xunit;

public class SaveTests
{
	[Fact]
	public void SavedProfileIsReadBackAfterARestartAndTheBootAndAchievementListShowIt()
	{
		ProfileScene.Start();
		PlayerDataFacade player = Facades<PlayerDataFacade>.Instance;
		player.changeCurrency(70);
		player.gainExperience(400);
		player.unlockWeaponCategory("weaponPackOne");
		Facades<WeaponFacade>.Instance.GetWeapon("Weapon_27").IsAvailible = true;
		player.currentWeaponTwo = "Weapon_27";
		Facades<ArmourFacade>.Instance.GetArmour("Armour_19").IsOwned = true;
		player.currentArmour = "Armour_19";
		player.currentAllyName = "Furno";
		// The settings neuron gets an encrypted entry and a plain text note merged in. Both are
		// read back by path at the end, the encrypted one through EncryptedNeuronHandler.
		player.getNeuron("persistantData/settings").merge("<EncryptedNeuron name=\"secret\" data=\"4096\"/>");
		player.getNeuron("persistantData/settings").merge("<note name=\"motto\" lang=\"en\">Go</note>");
		Facades<StatisticsFacade>.Instance.modifyStat("Global", "teammatesTried", 4);
		Engine.Run(2f);
		// Each child of persistantData is saved under its own name, so every category reaches
		// PlayerPrefs before the file is read.
		foreach (Neuron category in player.getNeuron("persistantData"))
			Facades<SaveDataFacade>.Instance.Save(category.getName());

		string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml");
		string saved = File.ReadAllText(file);
		ProfileScene.Build();
		// The snapshot taken before the rebuild is written back, so the boot reads exactly what
		// Save produced.
		File.WriteAllText(file, saved);
		ScreenManagerCopyrightScreen boot = ScreenScene.Add<ScreenManagerCopyrightScreen>("CopyrightScreen");
		Brain.Load();
		while (boot != null && Time.time < 30f)
			Engine.Step();
		player = Facades<PlayerDataFacade>.Instance;
		Neuron teamPlayer = ScreenScene.Dock("Achievements").getNeuron("TeamPlayer");

		Assert.True(ScreenScene.Dock("IntroMenu").active);
		Assert.Equal(70, player.getCurrency());
		Assert.Equal(2, player.coreLevel);
		Assert.Equal("Weapon_27", player.currentWeaponTwo);
		Assert.Equal("Armour_19", player.currentArmour);
		Assert.Equal("Furno", player.currentAllyName);
		Assert.True(player.hasDoneTutorial);
		Assert.Equal("Go", player.getNeuron("persistantData/settings/motto").Text);
		Assert.Equal(4096, new EncryptedNeuronHandler(player.getNeuron("persistantData/settings/secret") as EncryptedNeuron).safeInt);
		Assert.Equal(4f, Facades<StatisticsFacade>.Instance.getStatisticForCurrentPlayer("Global", "teammatesTried").StatValue);
		Assert.True(Facades<AchievementsFacade>.Instance.GetAchievementByKey("TeamPlayer").HasCompleted);
		Assert.Equal("100%", teamPlayer.getNeuron("AchievementProgress/textid").Text);
		Assert.Equal("Textures/Achievements/achiunlocked", teamPlayer.getNeuron("CompletedIcon/image").Text);
		Assert.Equal("33%", ScreenScene.Dock("Achievements").getNeuron("Collector/AchievementProgress/textid").Text);
		Assert.Empty(Engine.Errors);
	}
}
