/*
 * Tests the GameSessionManager neuron. The test merges a HUD dock with a hidden LoadingMessage and
 * a session neuron that refers to it, registers empty Level_City and FrontEnd scenes, and
 * broadcasts initialise, activate and deactivate in that order. It then checks the HUD, the
 * message and the loaded level after each step.
 */
using System.Collections.Generic;
using DeepThought;
using UnityEngine;
using Xunit;

public class GameSessionTests
{
	[Fact]
	public void ActivateLoadsTheLevelAndShowsTheHudDeactivateReturnsToTheFrontEnd()
	{
		DeepThoughtRoot root = Brain.Start();
		// Both scenes are registered with empty builders so the session's loads can complete.
		Application.RegisterScene("Level_City", () => { });
		Application.RegisterScene("FrontEnd", () => { });
		root.merge("<GUILayoutFacade name=\"GUILayout\"><GUIScreenDock name=\"HUD\"><uiobj name=\"LoadingMessage\" active=\"false\"/></GUIScreenDock></GUILayoutFacade>");
		List<Neuron> created = new List<Neuron>();
		// The created list receives the neurons made by this merge, and the session is its first
		// entry.
		root.merge("<GameSessionManager name=\"GameSession\" currentLevel=\"Level_City\" frontEndLevel=\"FrontEnd\" loadingMessage=\"GUILayout/HUD/LoadingMessage\"/>", created);
		Neuron session = created[0];
		session.broadcast(Neuron.INITIALISE_STRING);
		GUIScreenDock hud = Facades<GUILayoutFacade>.Instance.GetDock("HUD");
		GUIObject loadingMessage = hud.getChild("LoadingMessage") as GUIObject;

		// Activating shows the HUD and the loading message. Within 0.2 s Level_City is loaded and
		// the message is hidden again.
		session.broadcast(Neuron.ACTIVATE_STRING);
		Assert.True(hud.active);
		Assert.True(loadingMessage.active);
		Engine.Run(0.2f);
		Assert.Equal("Level_City", Application.loadedLevelName);
		Assert.False(loadingMessage.active);

		// Deactivating hides the HUD at once and loads FrontEnd within 0.2 s.
		session.broadcast(Neuron.DEACTIVATE_STRING);
		Assert.False(hud.active);
		Engine.Run(0.2f);
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}
}
