/// <summary>
/// Holds one statistic: its id, type and name, plus int, long, float and double value slots, all
/// set to zero by the constructor. The shorter constructor uses the id's enum name as the name.
/// </summary>
public class Statistic_t
{
    public enum StatType
    {
        Int,
        Float,
        GlobalInt,			// These stats are calculated by a simple sum across the
        GlobalFloat			// whole user-base.
    }

    public StatisticID id;
    public StatType statType;
    public string statName;

    public float floatValue;
    public double doubleValue;
    public int intValue;
    public long longValue;
    

    public Statistic_t(StatType statType, StatisticID statID)
        :this(statType, statID, statID.ToString())
    {
    }

    public Statistic_t(StatType statType, StatisticID statID, string name)
    {
        id = statID;
        statName = name;
        this.statType = statType;
        floatValue = 0.0f;
        doubleValue = 0.0;
        intValue = 0;
        longValue = 0;
    }

}
