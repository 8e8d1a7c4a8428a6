/// <summary>
/// Pairs an AchievementID with its store id string. m_bAchieved starts false and nothing here sets
/// it.
/// </summary>
public class Achievement_t
{
    
    public AchievementID m_eId;		// The enum to identify this achievement
    public string m_strAchievementID;	// The string ID used in code
    public string m_strName;	// The name shown to the player
    public string m_strDescription;	// The description shown to the player

    public bool m_bAchieved;

    public Achievement_t(AchievementID id, string achievementID, string name, string desc)
    {
    	m_eId = id;
		m_strAchievementID = achievementID;
		m_strName = name;
        m_strDescription = desc;
        m_bAchieved = false;
    }


}
