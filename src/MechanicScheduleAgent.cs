/*
 * Picks the next goal type, and whether to add a bonus goal, by weighted random draws, and shifts
 * those weights after each player action. ResetGoalWeights must run before the first draw, since
 * Awake leaves every current weight at zero. UpdateGoalWeights then adjusts the weights from the
 * last action and goal, and GetNextGoalType and ShouldCreateBonusGoal read them. Positions in the
 * weight array map directly onto GameAgent.GoalType values.
 */
using UnityEngine;


// MechanicScheduleAgent dynamically weights which goal to create based on previous actions

public class MechanicScheduleAgent : MonoBehaviour
{
	/// <summary>
	/// Index i is the weight of the goal type whose value is i; internalUpdateGoalWeights writes
	/// indices 0 to 3, so the array needs at least four entries.
	/// </summary>
	public int[] initialGoalWeights;
	int[] currentGoalWeights;
	
	public int initialNotBonusWeight;
	public int initialBonusWeight;
	int currentNotBonusWeight;
	int currentBonusWeight;
	
	// Instance
	
	static MechanicScheduleAgent mInstance = null;
	public static MechanicScheduleAgent instance
	{
		get
		{
			return mInstance;
		}
	}
	
	void Awake()
	{
		if (mInstance != null)
		{
			Debug.LogError(string.Format("Only one instance of MechanicScheduleAgent allowed! Destroying:" + gameObject.name + ", Other:" + mInstance.gameObject.name));
			Destroy(gameObject);
		}
		else
		{
			mInstance = this;
			
			// Sized from the inspector array but left at zero until ResetGoalWeights copies the
			// initial values in.
			currentGoalWeights = new int[initialGoalWeights.Length];
		}
	}
	
	
	public static void ResetGoalWeights()
	{
		if (instance)
		{
			instance.internalResetGoalWeights();
		}
	}
	
	void internalResetGoalWeights()
	{
		for (int i = 0; i < currentGoalWeights.Length; ++i)
		{
			currentGoalWeights[i] = initialGoalWeights[i];
		}
		
		currentNotBonusWeight = initialNotBonusWeight;
		currentBonusWeight = initialBonusWeight;
	}
	
	public static GameAgent.GoalType GetNextGoalType()
	{
		if (instance)
		{
			return instance.internalGetNextGoalType();
		}
		else
		{
			return GameAgent.GoalType.Invalid;
		}
	}
	
	GameAgent.GoalType internalGetNextGoalType()
	{
		int sumOfWeights = 0;
		for (int i = 0; i < currentGoalWeights.Length; ++i)
		{
			// Negative weights count as zero here, as in the walk below.
			if (currentGoalWeights[i] > 0)
				sumOfWeights += currentGoalWeights[i];
		}
		
		// Random.Range with ints excludes the upper bound, so index falls in 0 to sum-1. With a
		// sum of 0 it returns 0.
		int index = Random.Range(0, sumOfWeights);
		
		int rangeBegin = 0;
		int type = 0;
		// Walks the weights to find whose range holds index. With weights [10, 0, 5] the sum is
		// 15; index 12 passes type 0 (the range now begins at 10), passes type 1 because 12 >= 10
		// + 0, and stops at type 2 because 12 < 15.
		while (type < currentGoalWeights.Length) 
		{
			// Since index is never below rangeBegin, a zero or negative weight always passes this
			// check, so that type is skipped.
			if (index >= rangeBegin + currentGoalWeights[type])
			{
				if (currentGoalWeights[type] > 0)
				{
					rangeBegin += currentGoalWeights[type];
				}
				type += 1;
			}
			else
			{
				break;
			}
		}
		
		// With every weight zero or below, the walk runs off the end and returns the array length
		// cast to GoalType.
		return (GameAgent.GoalType)type;
	}

	public static bool ShouldCreateBonusGoal()
	{
		if (instance)
		{
			return instance.internalShouldCreateBonusGoal();
		}
		else
		{
			return false;
		}
	}
	
	bool internalShouldCreateBonusGoal()
	{
		int sumOfWeights = currentNotBonusWeight + currentBonusWeight;
		
		// Before ResetGoalWeights both weights are zero, so Range(0, 0) returns 0 and the check
		// below gives true.
		int index = Random.Range(0, sumOfWeights);
		
		// Bonus covers [currentNotBonusWeight, sum). With not-bonus 10 and bonus 10, the chance
		// is 10/20.
		bool shouldCreateBonus = index >= currentNotBonusWeight;
		
		return shouldCreateBonus;
	}
	
	public static void UpdateGoalWeights(GameAgent.ActionType lastAction, GameAgent.GoalType lastGoal)
	{
		if (instance)
		{
			instance.internalUpdateGoalWeights(lastAction, lastGoal);
		}
	}
	
	/// <summary>
	/// Only indices 1 to 3 and the bonus weight change here; index 0 and the not-bonus weight keep
	/// their reset values. On a hit, when lastGoal matches the kind just hit, that kind's weight
	/// returns to its initial value; otherwise it drops by 10 along with the others. Weights can go
	/// below zero, and unlisted actions change nothing.
	/// </summary>
	void internalUpdateGoalWeights(GameAgent.ActionType lastAction, GameAgent.GoalType lastGoal)
	{
		switch (lastAction)
		{
			case GameAgent.ActionType.Miss:
				
				currentGoalWeights[0] += 0;
				// Misses and stationary hits raise each of indices 1 to 3 by 5 or 7 and the bonus
				// weight by 10.
				currentGoalWeights[1] += 5;
				currentGoalWeights[2] += 5;
				currentGoalWeights[3] += 5;
								
				currentNotBonusWeight += 0;
				currentBonusWeight += 10;
				
				break;
			case GameAgent.ActionType.StationaryGoalHit:
				
				currentGoalWeights[0] += 0;				
				currentGoalWeights[1] += 7;
				currentGoalWeights[2] += 7;
				currentGoalWeights[3] += 7;
				
				currentNotBonusWeight += 0;
				currentBonusWeight += 10; 
				
				break;
			case GameAgent.ActionType.MovingGoalHit:
				
				currentGoalWeights[0] += 0;
				if (lastGoal == GameAgent.GoalType.Moving) 
				{
					currentGoalWeights[1] = initialGoalWeights[1];
				}
				else
				{
					currentGoalWeights[1] += -10;
				}
				currentGoalWeights[2] += -10;
				currentGoalWeights[3] += -10;
				
				currentNotBonusWeight += 0;
				currentBonusWeight += 20;
				
				break;
			case GameAgent.ActionType.RailHit:
				
				currentGoalWeights[0] += 0;
				currentGoalWeights[1] += -10;
				if (lastGoal == GameAgent.GoalType.Rail)
				{
					currentGoalWeights[2] = initialGoalWeights[2];
				}
				else 
				{
					currentGoalWeights[2] += -10;
				}
				currentGoalWeights[3] += -10;
				
				currentNotBonusWeight += 0;
				currentBonusWeight += 20;
				
				break;
			case GameAgent.ActionType.BonusGoalHit:
				
				currentGoalWeights[0] += 0;
				currentGoalWeights[1] += 15;
				currentGoalWeights[2] += 15;
				currentGoalWeights[3] += 15;
				
				currentNotBonusWeight += 0;
				// A bonus hit sets the bonus weight to zero, so with a positive not-bonus weight
				// the next bonus check is false.
				currentBonusWeight = 0;
				
				break;
			case GameAgent.ActionType.MultiTargetHit:
				
				currentGoalWeights[0] += 0;
				currentGoalWeights[1] += -10;
				currentGoalWeights[2] += -10;
				if (lastGoal == GameAgent.GoalType.MultiTarget)
				{
					currentGoalWeights[3] = initialGoalWeights[3];
				}
				else
				{
					currentGoalWeights[3] += -10;
				}
				
				currentNotBonusWeight += 0;
				currentBonusWeight += 30;
				
				break;
			default:
				break;
		}
	}
}
