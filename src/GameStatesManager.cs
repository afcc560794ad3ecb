/*
 * Keeps a persistent GameManager singleton that picks the localization language, counts game
 * starts, keeps a first-battle flag in PlayerPrefs and owns a GameStatesManager. Enabling the
 * manager puts the state back to NotStarted. Each state setter also sets Time.timeScale and
 * reports the change through StateChangedEvent as a (previous, new) pair.
 */
using System;
using UnityEngine;
using Event = StateMachineEvent.StateEventHandler;

public class GameManager : MonoBehaviour
{
	public RuntimeAnimatorController Common;
	public RuntimeAnimatorController RedCommon;
	public RuntimeAnimatorController Uncommon;
	public RuntimeAnimatorController RedUncommon;
	public RuntimeAnimatorController Rare;
	public RuntimeAnimatorController Unique;

	int _gameStarts;

	public bool isLevelUp;
	bool _isFirstBattleLoad;

	public static GameManager Instance { get; private set; }

	/// <summary>
	/// Runs before the first scene loads. It reuses a GameManager already in the scene or loads one
	/// from Resources, then keeps it across scene loads and publishes it as Instance.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void OnRuntimeMethodLoad()
	{
		var managers = FindObjectOfType<GameManager>();
		if (managers == null)
			managers = Instantiate(Resources.Load<GameManager>("Prefabs/GameManager"));
		DontDestroyOnLoad(managers);
		Instance = managers;
	}

	public readonly GameStatesManager StateManager = new GameStatesManager();

	public bool isFirstBattleLoad
	{
		get	{ return _isFirstBattleLoad; }
		// Clearing the flag stores 1, and Awake reads that back as not being the first battle.
		set
	{
			_isFirstBattleLoad = value;
			if (_isFirstBattleLoad == false)
				PlayerPrefs.SetInt ("isFirstBattleLoad", 1);
		}
	}

	void Awake()
	{
		if(Application.systemLanguage == SystemLanguage.Russian || Application.systemLanguage == SystemLanguage.Ukrainian || Application.systemLanguage == SystemLanguage.Belarusian)
			Localization.language = "RUS";
		else
			Localization.language = "ENG";

		// GetInt gives 0 for a missing key, so the first launch stores 1. A stored negative value
		// stops the counting.
		if(PlayerPrefs.GetInt("GameStart") > -1)
		{
			_gameStarts = PlayerPrefs.GetInt("GameStart");
			_gameStarts ++;
			PlayerPrefs.SetInt("GameStart", _gameStarts);
		}

		_isFirstBattleLoad = PlayerPrefs.GetInt ("isFirstBattleLoad") == 0;
		isLevelUp = false;
	}

	void OnEnable ()
	{
		StateManager.Init();
	}

	void OnDisable()
	{
		StateManager.Uninit();
	}
}

public class GameStatesManager : IManager
{
	GameState _currentState;

	public GameState CurrentState
	{
		get { return _currentState; }
		private set
		{
			// Listeners get the old state first. On the first Init, the old state is the field's
			// default value.
			GameState previousState = _currentState;
			_currentState = value;
			if (StateChangedEvent != null)
				StateChangedEvent(previousState, _currentState);
		}
	}

	public event Action<GameState, GameState> StateChangedEvent;

	public void SetGameOnPause()
	{
		Time.timeScale = 0;
		CurrentState = GameState.Pause;
	}

	public void SetGameInProgress()
	{
		Time.timeScale = 1;
		CurrentState = GameState.InProgress;
	}

	public void SetNotInGame()
	{
		Time.timeScale = 1;
		CurrentState = GameState.NotStarted;
	}

	public void Init ()
	{
		CurrentState = GameState.NotStarted;
	}

	public void Uninit ()
	{}
}
