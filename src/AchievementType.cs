/// <summary>
/// Test is 0. Ids 4 to 10 belong to the chapter achievements, which GameplayAchievementEventHandler
/// gives as the chapter id plus 4, so the named achievements start at 11.
/// </summary>
public enum AchievementType
{
    Test,
    CollectScore = 11,
    DestroyAllShapeBonus,
    DestroyAreaBonus,
    DestroyLineBonus,
    DestroyBreeds,
    DestroyGlass,
    DestroyInk,
    ClickCheburashka,
    ClickWater,
    ClickHedgehog,
    ClickHusband,
    CompletePuzzle1,
    CompletePuzzle2,
    CompletePuzzle3,
    CompletePuzzle4,
    CompleteAdventureLevel5,
    CompleteAdventureLevel10,
    CompletePuzzleLevel3,
    CompletePuzzleLevel11,
    CompletePuzzleLevel19
}
