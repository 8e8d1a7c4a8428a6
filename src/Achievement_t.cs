/// <summary>
/// Pairs an AchievementID with its store id string. m_bAchieved starts false and nothing here sets
/// it.
/// </summary>
public class Achievement_t
{
    
    public AchievementID m_eId;		// The enum to identify this achievement
    public string m_strAchievementID;	// The string ID used in code
    public string m_strName;	// The string ID used in code
    public string m_strDescription;	// The string ID used in code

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
