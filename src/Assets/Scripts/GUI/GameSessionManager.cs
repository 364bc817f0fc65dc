/*
 * Switches Unity scenes as the session is activated or deactivated: activation loads the level
 * named in the currentLevel property and shows the HUD and loading message, deactivation loads the
 * front-end level and hides the HUD. Loads run as coroutines on the DeepThoughtBehaviour instance;
 * while one is running, later requests are held as a single pending level that loads when the
 * current one finishes, and the loading message is hidden after each load.
 */
using DeepThought;
using UnityEngine;
using System.Collections;

public class GameSessionManager : Neuron
{
    private GUIScreenDock _hud;
    private GUIObject _loadingMessage;
	private DeepThoughtBehaviour _deepThought;
    /// <summary>
    /// Starts as "Main", so a first request for Main is ignored.
    /// </summary>
    private string _currentLevel = "Main";
	private bool _isLoadingLevel;
	private string _pendingLevel;

    public GameSessionManager(Neuron parent, CreationParameters parameters)
        : base(parent, parameters)
    { }
	
	public override void onMessage(Neuron messageItem, Neuron resultItem)
	{
        base.onMessage(messageItem, resultItem);

        switch (messageItem.getName())
        {
            case INITIALISE_STRING:
                Initialise();
                break;
            case ACTIVATE_STRING:
                LoadLevel(getText("currentLevel"));
                OnActivate();
                break;
            case DEACTIVATE_STRING:
				LoadLevel(getText("frontEndLevel"));
                OnDeactivate();
                break;
            case TICK_STRING:
                Update();
                break;
            default:
                break;
        }    
	}

    private void Initialise()
    {
        _hud = Facades<GUILayoutFacade>.Instance.GetDock("HUD");
        _loadingMessage = getNeuronRef("loadingMessage") as GUIObject;
		_deepThought = DeepThoughtBehaviour.Instance;

		if (_loadingMessage == null && Debug.isDebugBuild)
		{
			Debug.LogWarning("GameSessionManager: Won't be able to dismiss any loading message as guiobject parent not specified");	
		}
		if (_deepThought == null && Debug.isDebugBuild)
		{
			Debug.LogWarning ("GameSessionManager: Deep Thought not found");
		}
    }

    private void LoadLevel( string level )
    {
        // A request for the level already shown is dropped, unless a load is in progress.
        if (this._currentLevel == level && !_isLoadingLevel)
        {
            return;
        }

		if (_isLoadingLevel)
		{
			// Only the latest request is kept, e.g. loading Main, then asking for A and then B,
			// ends with B.
			_pendingLevel = level;
			return;
		}
		
		// The coroutine runs on the DeepThoughtBehaviour found in Initialise, so Initialise must
		// run first.
		_deepThought.StartCoroutine(LoadLevelAsync(level));
    }
	
	private IEnumerator LoadLevelAsync(string level)
	{
		_isLoadingLevel = true;
		
		yield return Application.LoadLevelAsync(level);

		_isLoadingLevel = false;
		_currentLevel = level;	
		
		if (_loadingMessage != null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("Dismissing loading message");
			}
			_loadingMessage.active = false;
		}
		
		if (_pendingLevel != null)
		{
			// StartCoroutine runs the new load up to its first yield at once, setting the loading
			// flag again before the pending slot is cleared.
			LoadLevel(_pendingLevel);
			_pendingLevel = null;
		}
	}

    private void OnActivate()
    {
        if (_hud != null)
        {
            _hud.active = true;
        }

        if (_loadingMessage != null)
        {        
            if (_loadingMessage.active == false)
            {
                _loadingMessage.active = true;
            }
        }
    }

    private void OnDeactivate()
    {
        if (_hud != null)
        {
            _hud.active = false;
        }
    }

    private void Update()
    {
    }
}
