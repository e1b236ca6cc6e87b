/*
 * Progress of one achievement: the count reached (or, for a bit field, the flags gathered), the
 * count that earns it, and the id the mobile game service knows it by.
 */
public class AchievementData
{
	public EAchievements id;
	public string idNameAndroid;
	public int currentValue;
	public int achievedAtValue;
	public bool isBitField;
	public bool bHasAchieved;
	public bool dontShowAchievement;
}
