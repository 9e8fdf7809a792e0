namespace App.Serialization
{
	/// <summary>
	/// Members have implicit values 0 to 10 in declaration order. Inserting a member renumbers
	/// every later one.
	/// </summary>
	internal enum ParamKeys
	{
		Step0,
		Step1,
		Step2,
		Step3,
		Step4,
		Step5,
		Step6,
		Step7,
		Step8,
		Step9,
		Step10,
		aB = Step0,
		ab = Step1,
		aC = Step2,
		ac = Step3,
		aD = Step4,
		ad = Step5,
		aE = Step6,
		ae = Step7,
		aF = Step8,
		af = Step9,
		aG = Step10
	}
}
