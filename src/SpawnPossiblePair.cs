/// <summary>
/// Serializable pairing of an enemy code with an integer weight.
/// </summary>
[System.Serializable]
public struct SpawnPossiblePair
{
    public int enemyCode;
    public int weight;
}
