/*
 * Plays the temple bell sound effect a set number of times, with a random gap of 0.85 to 1.15
 * seconds between rings.
 */
using UnityEngine;

public class MenuGachaBellSeCaller
{
	//==================================================================================================================
	// variable:
	//==================================================================================================================
	float time_;
	float waitTime_;
	bool isCall_;
	int count_;

	//==================================================================================================================
	// function:
	//==================================================================================================================
	public MenuGachaBellSeCaller()
	{
		time_ = 0.0f;
		waitTime_ = 1.0f;
		isCall_ = false;
		count_ = 0;
	}

	public void Update()
	{
		if(isCall_)
		{
			time_ += Time.deltaTime;
			// While waiting, no new ring starts even if count_ is still above zero.
			if(time_ > waitTime_) { isCall_ = false; }
			return;
		}

		if(count_ > 0)
		{
			count_ = Mathf.Max(0, count_-1);
			isCall_ = true;
			time_ = 0.0f;
			waitTime_ = RandomUtility.Range(0.85f, 1.15f);
			AudioManager.PlaySe("STemplebell");
		}
	}

	public void SetCall(int count)
	{
		// Replaces the remaining rings rather than adding to them; SetCall(3) rings three times,
		// starting from the next Update.
		count_ = count;
	}
}
