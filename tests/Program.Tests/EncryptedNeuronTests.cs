/*
 * Tests for the neuron helpers. EncryptedNeuronHandler stores typed values on an EncryptedNeuron
 * and returns them, and the tests check that the neuron's XML never holds the plain value.
 * CategoryHandler switches names on and off in a csv StatNeuron.
 */
using DeepThought;
using UnityEngine;
using Xunit;

public class EncryptedNeuronTests
{
	[Fact]
	public void HandlerKeepsEachTypeEncryptedAndGivesItBack()
	{
		Engine.Reset();
		Assert.Equal("Sly", new EncryptedNeuronHandler("Sly").safeString);
		var neuron = Neuron.generate("<EncryptedNeuron name=\"AES\" data=\"0\"/>") as EncryptedNeuron;
		var handler = new EncryptedNeuronHandler(neuron);

		handler.safeBool = true;
		Assert.True(handler.safeBool);
		handler.safeInt = 4096;
		Assert.Equal(4096, handler.safeInt);
		Assert.DoesNotContain("4096", neuron.toXml());
		handler.safeFloat = 2.5f;
		Assert.Equal(2.5f, handler.safeFloat);
		handler.safeString = "Pyrox";
		Assert.Equal("Pyrox", handler.safeString);
		Assert.DoesNotContain("Pyrox", neuron.toXml());
		// With no argument, getInt is expected to return 0 here.
		Assert.Equal(0, handler.getInt());
	}

	[Fact]
	public void CategoryHandlerAddsAndRemovesNamesInItsCsvStat()
	{
		Engine.Reset();
		var stat = Neuron.generate("<stat name=\"armour\" type=\"csv\" values=\"default\"/>") as StatNeuron;
		var handler = new CategoryHandler(stat, new[] { "default", "armourPackOne", "armourPackTwo" });

		handler.setBoolForCategory("armourPackOne", true);
		// Setting the same category twice must still list it once.
		handler.setBoolForCategory("armourPackOne", true);
		handler.setBoolForCategory("default", false);

		Assert.Equal(new[] { "armourPackOne" }, handler.getCategories(true));
		Assert.True(handler.getBoolForCategory("armourPackOne"));
		Assert.False(handler.getBoolForCategory("default"));
		// getCategories with no argument returns all three known names, whether they are set or
		// not.
		Assert.Equal(3, handler.getCategories().Length);
	}
}
