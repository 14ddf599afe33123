/*
 * Marks a pooled enemy as usable when the EnemyManager unlock flag for its Type is set. For the
 * four known types a locked flag leaves _isAvailable as it was, so once true it stays true. Any
 * other Type always gets false.
 */
using UnityEngine;

public class AI_PoolEntity : MonoBehaviour
{
	public EnemyType Type;
	private AI_Controller _controller;
	private bool _isAvailable;
	private EnemyManager _enemyManager;
	
	public bool IsAvailable
	{
		get { return _isAvailable; }
	}
	
	public AI_Controller Controller
	{
		get { return _controller; }
	}
	
	private void Awake()
	{
		_controller = GetComponent<AI_Controller>();
		// Awake looks up the scene's EnemyManager once, and SetIsAvailable reads its flags on
		// every call.
		_enemyManager = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
	}
	
	public void SetIsAvailable()
	{
		switch (Type)
		{
		case EnemyType.Guard:
			if (_enemyManager.guardUnlocked)
			{	
				_isAvailable = true;
			}
			break;
			
		case EnemyType.Officer:
			if (_enemyManager.officerUnlocked)
			{	
				_isAvailable = true;
			}
			break;
			
		case EnemyType.SWAT:
			if (_enemyManager.swatUnlocked)
			{	
				_isAvailable = true;
			}
			break;
			
		case EnemyType.SWATShield:
			if (_enemyManager.swatShieldUnlocked)
			{
				_isAvailable = true;
			}
			break;
			
		default:
			_isAvailable = false;
			break;
		}
	}
}
