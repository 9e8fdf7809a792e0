/*
 * Provides null-tolerant setters for a particle system's emission rate, start color and simulation
 * speed, writing through its module handles.
 */
using UnityEngine;

public static class ParticleSystemEx
{
	public static void SetConstantEmissionNum(this ParticleSystem self, int emitNum)
	{
		if (self != null) 
		{
			float c = self.emission.rateOverTime.constantMin;
			var emmit = self.emission;
			var mmc = emmit.rateOverTime;
			mmc.constantMin = emitNum;
			mmc.constantMax = emitNum;
			// MinMaxCurve is a struct copy, so it has to be assigned back to the module.
			emmit.rateOverTime = mmc;
		}
	}

	public static void SetStartColor(this ParticleSystem self, Color color)
	{
		if (self != null) 
		{
			var emmit = self.main;
			emmit.startColor = color;
		}
	}

	public static void SetSimulationSpeed(this ParticleSystem self, float speed)
	{
		if (self == null) return;
		var emmit = self.main;
		emmit.simulationSpeed = speed;
	}
}
