/*
 * Runs the sequence of enemy waves. StartNewWave raises the wave number and waits for WaveProgress
 * to show the previous wave's result, reward and countdown. It then sets the enemy count and
 * rarity quotas and spawns goblins from the enemy pool one at a time. Each enemy reports its death
 * to CheckIfLastEnemyDied, which reports progress and starts the next wave once deaths equal the
 * count. Enabling starts the first wave; disabling resets counters and stops all coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : MonoBehaviour
{
	int _currentWave;
	public int CurrentWave { get { return _currentWave; } }

	[SerializeField]
	public int _waveNumber;

	[SerializeField]
	GameObject rewardForm;
	[SerializeField]
	GameObject victoryForm;

	[SerializeField]
	WaveMessage _waveMessage;
	int _probabilitiesShift;

	public Action<float> goblinsInWaveChange;

	float _gobInWave;
	public float _goblinsInWave
	{ 
		get { return _gobInWave; }
		set 
		{
			_gobInWave = value;
			if(goblinsInWaveChange != null)
				goblinsInWaveChange(_gobInWave);
		}
	}
	float _waveStartTime;

	/// <summary>
	/// Each row is a difficulty step chosen by _probabilitiesShift. Columns 1, 2 and 3 scale the
	/// uncommon, unique and rare quotas; column 0 is not read here.
	/// </summary>
	float[,] _probabilities;

	readonly List<EnemyClass> _listOfEnemies = new List<EnemyClass>();

	bool _isWaveInProgress;
	[HideInInspector]
	public int DeadEnemies;

	public event Action<int> NewWaveStarted;
	public event Action<float> WaveProgressChanged;

	float _prevHP;
	float _curHP;
	int scoreReward;

	void OnLevelWasLoaded(int level)
	{
		// The hero's HP is reset only after this scene's OnEnable, so the first wave's HP is taken here.
		if(level == (int)Levels.Game)
			_prevHP = PlayerController.Instance.HP;
	}

	void OnEnable ()
	{
		_probabilities = new float[,] 	{{1.00f, 0.00f, 0.00f, 0.00f},
										{1.00f, 0.17f, 0.00f, 0.00f},
										{1.00f, 0.14f, 0.00f, 0.00f},
										{1.00f, 0.22f, 0.00f, 0.00f},
										{1.00f, 0.25f, 0.08f, 0.00f},
										{1.00f, 0.21f, 0.14f, 0.00f},
										{1.00f, 0.25f, 0.13f, 0.00f},
										{1.00f, 0.33f, 0.10f, 0.05f},
										{1.00f, 0.38f, 0.08f, 0.08f},
										{1.00f, 0.36f, 0.18f, 0.14f}};
		_currentWave = 0;
		_waveNumber = 0;
		_goblinsInWave = 0;
		_waveStartTime = 0;
		_isWaveInProgress = false;
		DeadEnemies = 0;

		_curHP = PlayerController.Instance.HP;
		_prevHP = _curHP;

		StartCoroutine (StartNewWave());
	}

	public void Reset ()
	{
		// Unsubscribing before the list is cleared stops enemies that are still alive from calling
		// back into the reset counters.
		_listOfEnemies.ForEach (z => z.EnemyDiedEvent -= CheckIfLastEnemyDied);

		_probabilitiesShift = 0;
		_currentWave = 0;
		_waveNumber = 0;
		_goblinsInWave = 0;
		_waveStartTime = 0;
		_isWaveInProgress = false;
		DeadEnemies = 0;

		_curHP = PlayerController.Instance.HP;
		_prevHP = _curHP;

		ClearLastWave();
	}

	public void StartWaving ()
	{
		_curHP = PlayerController.Instance.HP;
		_prevHP = _curHP;

		StartCoroutine (StartNewWave());
	}
		
	IEnumerator StartNewWave ()
	{
		_curHP = PlayerController.Instance.HP;

		_isWaveInProgress = false;
		_waveStartTime = Time.time;
		_waveNumber ++;

		// For wave 1, WaveProgress does nothing, so the first wave spawns at once. Later waves
		// wait for its messages and countdown.
		yield return StartCoroutine (WaveProgress());

		// The shift rises once for each of waves 2–7, 9, 11 and 16. That is nine steps, so it ends
		// at 9, the last row of _probabilities.
		switch (_waveNumber) 
		{
			case 2: { _probabilitiesShift += 1; break; }
			case 3: { _probabilitiesShift += 1; break; }
			case 4: { _probabilitiesShift += 1; break; }
			case 5: { _probabilitiesShift += 1; break; }
			case 6: { _probabilitiesShift += 1; break; }
			case 7: { _probabilitiesShift += 1; break; }
			case 9: { _probabilitiesShift += 1; break; }
			case 11: { _probabilitiesShift += 1; break; }
			case 16: { _probabilitiesShift += 1; break; }
			default: { break; }
		}

		DeadEnemies = 0;
		DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("roar");
		StartCoroutine(_waveMessage.ShowMessage("wave_caps", 2f, _waveNumber));
		_isWaveInProgress = true;

		switch(_waveNumber)
		{
			// From wave 16 on, the count is 6 plus the wave number, so wave 16 has 22.
			default:{_goblinsInWave = 6 + _waveNumber; break; }

			case 1: {_goblinsInWave = 8; break; }
			case 2: {_goblinsInWave = 12; break; }
			case 3: {_goblinsInWave = 14; break; }
			case 4: {_goblinsInWave = 16; break; }
			case 5: {_goblinsInWave = 16; break; }
			case 6: {_goblinsInWave = 18; break; }
			case 7: {_goblinsInWave = 20; break; }
			case 8: {_goblinsInWave = 22; break; }
			case 9: {_goblinsInWave = 22; break; }
			case 10: {_goblinsInWave = 24; break; }
			case 11: {_goblinsInWave = 13; break; }
			case 12: {_goblinsInWave = 26; break; }
			case 13: {_goblinsInWave = 26; break; }
			case 14: {_goblinsInWave = 26; break; }
			case 15: {_goblinsInWave = 30; break; }
		}

		int goblinsToSpawn = 1;
		float inWave = _goblinsInWave;
		// Each quota is the wave number times the column value, varied by ±30% and rounded up. At
		// wave 2 with shift 1, the uncommon value 0.17 gives 2 × 0.119–0.221, which rounds up to 1
		// uncommon goblin.
		float rareMin = _probabilities[_probabilitiesShift, 3] * 0.7f;
		float rareMax = _probabilities[_probabilitiesShift, 3] * 1.3f;
		int rareInWave = Mathf.CeilToInt(_waveNumber * UnityEngine.Random.Range(rareMin, rareMax));
		float uniqueMin = _probabilities[_probabilitiesShift, 2] * 0.7f;
		float uniqueMax = _probabilities[_probabilitiesShift, 2] * 1.3f;
		int uniqueInWave = Mathf.CeilToInt(_waveNumber * UnityEngine.Random.Range(uniqueMin, uniqueMax));
		float uncommonMin = _probabilities[_probabilitiesShift, 1] * 0.7f;
		float uncommonMax = _probabilities[_probabilitiesShift, 1] * 1.3f;
		int uncommonInWave = Mathf.CeilToInt(_waveNumber * UnityEngine.Random.Range(uncommonMin, uncommonMax));

		while(inWave > 0)
		{
			for(int i = 0; i < goblinsToSpawn; i ++)
			{
				var go = PoolManager.Instance.EnemiesPool.Object;
				// Rounding a 0–3 float gives 0 to 3, and 3 comes only from the top of the range.
				// Higher rolls try rare, then unique, then uncommon, and fall through to common
				// once a quota is used up.
				int chance = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 3f)); 

				if(chance == 3 && rareInWave > 0)
				{
					go.AddComponent<RareGoblin>();
					rareInWave --;
				}
				else if(chance >= 2 && uniqueInWave > 0)
				{
					go.AddComponent<UniqueGoblin>();
					uniqueInWave --;
				}
				else if(chance >= 1 && uncommonInWave > 0)
				{
					go.AddComponent<UncommonGoblin>();
					uncommonInWave --;
				}
				else
					go.AddComponent<CommonGoblin>();

				var enemyClassObject = go.GetComponent<EnemyClass>();
				enemyClassObject.EnemyDiedEvent += CheckIfLastEnemyDied;
				_listOfEnemies.Add(enemyClassObject);
			}

			inWave -= goblinsToSpawn;

			// Each pass activates every tracked enemy, so the newly pooled one appears. The null
			// check skips objects that have been destroyed.
			_listOfEnemies.ForEach(x =>
						{
							if(x != null)
								x.gameObject.SetActive(true);
						});

			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1f));
		}
	}

	public IEnumerator WaveProgress()
	{
		_curHP = PlayerController.Instance.HP;

		// Wave 1 has no finished wave before it, so the result messages, reward and countdown are
		// skipped.
		if(_waveNumber > 1)
		{
			EventManagerScript.TotalWaveNumber = _waveNumber; // to count bonus at the end of the set

			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("wave.complete");

			// Any HP lost since the previous wave gives 500 points, and none gives 1500. This
			// reward is added to Score here only from wave 16 on.
			if(_curHP < _prevHP)
			{
				yield return StartCoroutine(_waveMessage.ShowMessage("not_bad"));
				scoreReward = 500;
			}
			else
			{
				yield return StartCoroutine(_waveMessage.ShowMessage("excelent"));
				scoreReward = 1500;
			}

			_prevHP = _curHP;

			if(GameManager.Instance.StateManager.CurrentState == GameState.Pause)
				yield return new WaitForSeconds(0.25f);
			
			// Waves below 16 open the reward form. Wave 16 also records a victory and shows the
			// victory form.
			if(_waveNumber < 16)
				rewardForm.SetActive(true);
			else
			{
				if (_waveNumber == 16)
				{
					EventManagerScript.gameResult = GameResult.Victory;
					victoryForm.SetActive (true);
				}

				if(GameManager.Instance.StateManager.CurrentState == GameState.Pause)
					yield return new WaitForSeconds(0.25f);

				PlayerController.Instance.Score += scoreReward;
				yield return StartCoroutine(_waveMessage.ShowMessage("score_reward", 2f, scoreReward));
			}

			if(GameManager.Instance.StateManager.CurrentState == GameState.Pause)
				yield return new WaitForSeconds(0.25f);

			yield return StartCoroutine (_waveMessage.Countdown());

			if(NewWaveStarted != null)
				NewWaveStarted(_waveNumber);
		}
	}
		
	void CheckIfLastEnemyDied(EnemyClass enemy)
	{
		_listOfEnemies.Remove(enemy);
		DeadEnemies ++;

		if(WaveProgressChanged != null)
			WaveProgressChanged(DeadEnemies / _goblinsInWave);

		// The int is converted to float for this comparison, so the next wave starts exactly when
		// deaths equal the count.
		if(_goblinsInWave.Equals(DeadEnemies)) 
			StartCoroutine(StartNewWave());
	}

	void ClearLastWave ()
	{
		_listOfEnemies.Clear();
	}

	void OnDisable()
	{
		Reset ();

		StopAllCoroutines ();
	}
}
