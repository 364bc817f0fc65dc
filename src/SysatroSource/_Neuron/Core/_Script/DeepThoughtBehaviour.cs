/*
 * Unity entry point for the neuron tree. On Awake it builds the root from a text resource,
 * registers it and broadcasts initialise. Each frame it loads at most one queued resource group,
 * merging it into the root, initialising the new neurons and filing them under the group name so
 * clearResourceGroup can kill them later. It then sends a tick to every child of the root's tick
 * relay list.
 */
using UnityEngine;
using System.Collections.Generic;
using DeepThought;

public class DeepThoughtBehaviour : MonoBehaviour
{
	public delegate void ReturnFunction();

	private class ResourceGroupRequest
	{
		public string groupName;
		public ReturnFunction onLoaded;
	}

	#region Public Statics
	public static DeepThoughtBehaviour Instance;
	public static bool DO_PAUSE_ASSET_LOADING;
	public static bool HAS_PAUSED;
	#endregion

	#region Private Members
	private const string BRAIN_RESOURCE_NAME = "DeepThought";
	private DeepThoughtRoot root;
	private Neuron tickMessage;
	private List<ResourceGroupRequest> requests = new List<ResourceGroupRequest>();
	private Dictionary<string, List<Neuron>> resourceGroups = new Dictionary<string, List<Neuron>>();
	private int numRequested;
	private int numLoaded;
	#endregion

	public static bool IsLoadFinished
	{
		get{ return Instance != null && Instance.requests.Count == 0;}
	}

	public static float LoadProgress
	{
		// With 4 groups requested and 1 loaded this gives 0.25; with nothing requested it reports
		// 1.
		get{ return Instance == null || Instance.numRequested == 0 ? 1.0f : (float)Instance.numLoaded / Instance.numRequested;}
	}

	void Awake()
	{
		Instance = this;
		DO_PAUSE_ASSET_LOADING = false;
		HAS_PAUSED = false;
		// The object is kept across scene loads, so the tree and its request queue survive level
		// changes.
		DontDestroyOnLoad(gameObject);

		var brain = (TextAsset)Resources.Load(BRAIN_RESOURCE_NAME);
		root = Neuron.generate(brain.text) as DeepThoughtRoot;
		Facades<DeepThoughtRoot>.Register(root);
		Debug.Log("DeepThought: Brain loaded [" + root.getName() + "]");

		tickMessage = new Neuron(null, new CreationParameters(Neuron.TICK_STRING, Neuron.TICK_STRING, string.Empty));
		root.broadcast(Neuron.INITIALISE_STRING);
		Debug.Log("DeepThought: Brain initialised");
	}

	void Update()
	{
		updateLoading();

		var relays = new List<Neuron>();
		// The relays are gathered into a local list first, so changing the relay list during a
		// tick does not disturb this loop.
		root.GetTickRelayList().getChildren(relays);
		foreach(Neuron relay in relays)
			relay.onMessage(tickMessage, null);
	}

	public void loadResourceGroup(string groupName, ReturnFunction onLoaded)
	{
		var request = new ResourceGroupRequest();
		request.groupName = groupName;
		request.onLoaded = onLoaded;
		requests.Add(request);
		numRequested++;
	}

	public void clearResourceGroup(string groupName)
	{
		List<Neuron> groupNeurons;
		if(!resourceGroups.TryGetValue(groupName, out groupNeurons))
			return;
		foreach(Neuron neuron in groupNeurons)
			neuron.kill();
		resourceGroups.Remove(groupName);
	}

	private void updateLoading()
	{
		// The pause flag is sampled once per frame, so HAS_PAUSED tells whether this frame's load
		// step was skipped.
		HAS_PAUSED = DO_PAUSE_ASSET_LOADING;
		if(HAS_PAUSED || requests.Count == 0)
			return;

		var request = requests[0];
		requests.RemoveAt(0);

		List<Neuron> groupNeurons;
		if(!resourceGroups.TryGetValue(request.groupName, out groupNeurons)){
			groupNeurons = new List<Neuron>();
			// The group is registered even if its asset turns out to be missing, leaving the name
			// mapped to an empty list.
			resourceGroups.Add(request.groupName, groupNeurons);
		}

		var groupAsset = Resources.Load(request.groupName) as TextAsset;
		if(groupAsset == null){
			Debug.LogWarning("DeepThought: Unable to find resource group [" + request.groupName + "]");
		}else{
			var added = new List<Neuron>();
			root.merge(groupAsset.text, added);
			foreach(Neuron neuron in added)
				neuron.broadcast(Neuron.INITIALISE_STRING);
			groupNeurons.AddRange(added);
			Debug.Log("DeepThought: Loaded resource group [" + request.groupName + "]");
		}
		// A missing asset still counts as loaded and still runs the callback, so progress reaches
		// 1 and waiting callers continue.
		numLoaded++;

		if(request.onLoaded != null)
			request.onLoaded();
	}
}
