/*
 * Holds pre-placed enemies of each type, hides them at start, and cuts a sector's enemy list down
 * to the types the EnemyManager has unlocked. Awake first applies this level's UnlockEnemy, which
 * sets a flag and writes a PlayerPrefs key. It then reads every saved key back, so unlocks from
 * earlier runs set the flags too. PopulateAvailableList rewrites the caller's list in place: each
 * locked entry is swapped for one free enemy of a lower type, or dropped when none is unlocked or
 * free.
 */
using System.Collections.Generic;
using UnityEngine;

public class AI_Pool : MonoBehaviour 
{
	public static AI_Pool Instance;
	
	public AI_PoolEntity[] GuardList;
	public AI_PoolEntity[] OfficerList;
	public AI_PoolEntity[] SwatList;
	public AI_PoolEntity[] SwatShieldList;
	
	public LevelUnlockEnemy UnlockEnemy;
	public enum LevelUnlockEnemy
	{
		None ,
		Guard ,
		Officer ,
		Swat ,
		SwatShield ,
	}
	
	private List<AI_PoolEntity> _availableEnemyList;
	private EnemyManager _enemyManager;
	
	private void Awake()
	{
		Instance = this;
		_availableEnemyList = new List<AI_PoolEntity>();
		_enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
		
		// Both calls use _enemyManager, so they must come after the lookup above.
		SetUnlockEnemy();
		GetUnlockedEnemies();
	}
	
	private void Start()
	{
		foreach (AI_PoolEntity guard in GuardList)
		{
			guard.gameObject.SetActive(false);
		}
		
		foreach (AI_PoolEntity officer in OfficerList)
		{
			officer.gameObject.SetActive(false);
		}
		
		foreach (AI_PoolEntity swat in SwatList)
		{
			swat.gameObject.SetActive(false);
		}
		
		foreach (AI_PoolEntity swatShield in SwatShieldList)
		{
			swatShield.gameObject.SetActive(false);
		}
	}
	
	public void PopulateAvailableList(List<AI_PoolEntity> sectorEnemyList)
	{
		// The same working list is reused on every call, so it is emptied first.
		_availableEnemyList.Clear();

		foreach (AI_PoolEntity AI in sectorEnemyList)
		{			
			AI.SetIsAvailable();			
			if (AI.IsAvailable)
			{
				_availableEnemyList.Add(AI);
			}
			else
			{
				// count is the list size before any substitute is added. Each later fallback runs
				// only while Count still equals it, so a locked entry gets at most one substitute.
				// A locked Guard has no lower type and is simply dropped.
				int count = _availableEnemyList.Count;
				if (AI.Type == EnemyType.Officer)
				{
					if(_enemyManager.guardUnlocked)
					{
						foreach (AI_PoolEntity guard in GuardList)
						{
							// A candidate must not already be chosen and must not sit in the
							// sector list itself, so no enemy object ends up in the result twice.
							if (!_availableEnemyList.Contains(guard)
							&& !sectorEnemyList.Contains(guard))
							{
								_availableEnemyList.Add(guard);
								break;
							}
						}
					}
				}
				
				if (AI.Type == EnemyType.SWAT)
				{
					if(_enemyManager.officerUnlocked)
					{
						foreach (AI_PoolEntity officer in OfficerList)
						{
							if (!_availableEnemyList.Contains(officer)
							&& !sectorEnemyList.Contains(officer))
							{
								_availableEnemyList.Add(officer);
								break;
							}
						}
					}
					
					if(_enemyManager.guardUnlocked && _availableEnemyList.Count == count)
					{
						foreach (AI_PoolEntity guard in GuardList)
						{
							if (!_availableEnemyList.Contains(guard)
							&& !sectorEnemyList.Contains(guard))
							{
								_availableEnemyList.Add(guard);
								break;
							}
						}
					}
				}
				
				// Example: a locked SWATShield, with SWAT locked and Officer unlocked. The SWAT
				// step adds nothing and Count still equals count, so the first free officer is
				// added. The guard step is then skipped because Count is now count + 1.
				if (AI.Type == EnemyType.SWATShield)
				{
					if(_enemyManager.swatUnlocked)
					{
						foreach (AI_PoolEntity swat in SwatList)
						{
							if (!_availableEnemyList.Contains(swat)
							&& !sectorEnemyList.Contains(swat))
							{
								_availableEnemyList.Add(swat);
								break;
							}
						}
					}
					
					if(_enemyManager.officerUnlocked && _availableEnemyList.Count == count)
					{
						foreach (AI_PoolEntity officer in OfficerList)
						{
							if (!_availableEnemyList.Contains(officer)
							&& !sectorEnemyList.Contains(officer))
							{
								_availableEnemyList.Add(officer);
								break;
							}
						}
					}
					
					if(_enemyManager.guardUnlocked && _availableEnemyList.Count == count)
					{
						foreach (AI_PoolEntity guard in GuardList)
						{
							if (!_availableEnemyList.Contains(guard)
							&& !sectorEnemyList.Contains(guard))
							{
								_availableEnemyList.Add(guard);
								break;
							}
						}
					}
				}
			}
		}
		
		// Each sector entry adds at most one item, so the available list is never longer than
		// sectorEnemyList. Copying over the front and removing the tail leaves the caller's list
		// holding exactly the chosen enemies, in order.
		for (int i = 0; i < _availableEnemyList.Count; i++)
		{
			sectorEnemyList[i] = _availableEnemyList[i];
		}
		sectorEnemyList.RemoveRange(_availableEnemyList.Count, sectorEnemyList.Count - _availableEnemyList.Count);
	}
	
	private void SetUnlockEnemy()
	{
		switch (UnlockEnemy)
		{
		case LevelUnlockEnemy.None:
			break;
			
		case LevelUnlockEnemy.Guard:
			_enemyManager.guardUnlocked = true;
			// Only the key's presence matters, because GetUnlockedEnemies checks HasKey and never
			// reads the value.
			PlayerPrefs.SetInt("Guard unlocked", 1);
			break;
			
		case LevelUnlockEnemy.Officer:
			_enemyManager.officerUnlocked = true;
			PlayerPrefs.SetInt("Officer unlocked", 1);
			break;
			
		case LevelUnlockEnemy.Swat:
			_enemyManager.swatUnlocked = true;
			PlayerPrefs.SetInt("Swat unlocked", 1);
			break;
			
		case LevelUnlockEnemy.SwatShield:
			_enemyManager.swatShieldUnlocked = true;
			PlayerPrefs.SetInt("Swat shield unlocked", 1);
			break;
		}
	}
	
	/// <summary>
	/// Flags are only ever set true here. A missing key leaves whatever the flag already holds.
	/// </summary>
	private void GetUnlockedEnemies()
	{
		if (PlayerPrefs.HasKey("Guard unlocked"))		
		{
			_enemyManager.guardUnlocked = true;
		}
		
		if (PlayerPrefs.HasKey("Officer unlocked")) 
		{
			_enemyManager.officerUnlocked = true;
		}
		
		if (PlayerPrefs.HasKey("Swat unlocked")) 
		{
			_enemyManager.swatUnlocked = true;
		}
		
		if (PlayerPrefs.HasKey("Swat shield unlocked")) 
		{
			_enemyManager.swatShieldUnlocked = true;
		}
	}
}
