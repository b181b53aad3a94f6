/// <summary>
/// Pairs a finished-race count with a save date stored as text.
/// </summary>
public struct SaveMeta
{
    public int numberOfRacesDone;
    public string saveDate;

    public SaveMeta(int numberOfRacesDone, string saveDate)
    {
        this.numberOfRacesDone = numberOfRacesDone;
        this.saveDate = saveDate;
    }
}
