/*
 * Game-balance constants held by UserDataStorage: the daily bonus in crystals, coefficients read
 * from the constants data file, and the grade goals of every achievement. A goal list is ascending
 * and its index plus one is the grade, so {1, 5, 10} gives grade 2 from a total of 5 up to 9.
 */
using System.Collections.Generic;

public class GameConstantsBase
{
	// Crystals given once a day by the map's daily button.
	private const int DAILY_BONUS = 10;

	private Dictionary<string, float[]> _achieveGoals = new Dictionary<string, float[]>();

	public GameConstantsBase()
	{
		// Units killed and produced, towers captured: counted in every battle.
		_achieveGoals.Add("uniKill", new float[] { 100, 1000, 5000 });
		_achieveGoals.Add("uniCreate", new float[] { 100, 1000, 5000 });
		_achieveGoals.Add("towCaptured", new float[] { 10, 100, 500 });
		// Levels captured and lab items researched.
		_achieveGoals.Add("levComplete", new float[] { 1, 10, 25 });
		_achieveGoals.Add("labGot", new float[] { 1, 10, 30 });
		// Purchases: premium once, crystals by the amount bought.
		_achieveGoals.Add("buyPremium", new float[] { 1 });
		_achieveGoals.Add("buyCrystal", new float[] { 100, 1000, 5000 });
		// Skills used.
		_achieveGoals.Add("useX2", new float[] { 1, 10, 50 });
		_achieveGoals.Add("useNatality", new float[] { 1, 10, 50 });
		_achieveGoals.Add("useShield", new float[] { 1, 10, 50 });
		// Posts to the social networks.
		_achieveGoals.Add("postTwitter", new float[] { 1, 5, 20 });
		_achieveGoals.Add("postFacebook", new float[] { 1, 5, 20 });
	}

	public int dailyBonus
	{
		get { return DAILY_BONUS; }
	}

	/// <summary>
	/// The coefficient named id from the constants data file; 1 (no change) when the file does not
	/// hold it.
	/// </summary>
	public float GetCoef(string id)
	{
		if (id == null)
		{
			return 1f;
		}
		try
		{
			return Constants.GetValue(id);
		}
		catch (KeyNotFoundException)
		{
			return 1f;
		}
	}

	/// <summary>
	/// The ascending grade goals of achievement id; an unknown id has none, so it never reaches a
	/// grade.
	/// </summary>
	public float[] GetAchiveData(string id)
	{
		float[] goals;
		if (id != null && _achieveGoals.TryGetValue(id, out goals))
		{
			return goals;
		}
		return new float[0];
	}
}
