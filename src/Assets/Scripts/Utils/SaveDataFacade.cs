/*
 * Persists the children of the player-data node persistantData in PlayerPrefs, one string per
 * category. On the initialise message it registers itself and merges every stored category back
 * into the tree. It notifies PlayerDataFacade once, and only if something was loaded. Save runs
 * the pre-save tasks, then writes one category as XML and flushes PlayerPrefs.
 */
using UnityEngine;
using DeepThought;

public class SaveDataFacade : Neuron
{
	private const string PERSISTANT_DATA_ROOT_NEURON_NAME = "persistantData";

	public SaveDataFacade(Neuron parent, CreationParameters parameters) : base(parent, parameters)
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
		Facades<SaveDataFacade>.Register(this);

		Neuron persistantDataRoot = Facades<PlayerDataFacade>.Instance.getNeuron(PERSISTANT_DATA_ROOT_NEURON_NAME);
		bool hasLoadedData = false;
		foreach(Neuron category in persistantDataRoot)
		{
			// A category named inventory is stored under the key "persistantData/inventory".
			string saveKey = PERSISTANT_DATA_ROOT_NEURON_NAME + "/" + category.getName();
			if(PlayerPrefs.HasKey(saveKey))
			{
				persistantDataRoot.merge(PlayerPrefs.GetString(saveKey));
				hasLoadedData = true;
			}
		}
		if(hasLoadedData)
		{
			Facades<PlayerDataFacade>.Instance.OnSavedDataLoaded();
		}
	}

	public void Save(string category)
	{
		Facades<PlayerDataFacade>.Instance.doPreSaveTasks();
		string saveKey = PERSISTANT_DATA_ROOT_NEURON_NAME + "/" + category;
		PlayerPrefs.SetString(saveKey, Facades<PlayerDataFacade>.Instance.getNeuron(saveKey).toXml());
		PlayerPrefs.Save();
	}
}
