/// <summary>
/// Names of the symbols shown on a building's drop area, by what the building does with a recipe.
/// </summary>
public static class BuildingHoverController
{
    /// <summary>
    /// Symbol of a production building.
    /// </summary>
    public const string symbolProduce = "symbol_produce";

    /// <summary>
    /// Symbol of a field.
    /// </summary>
    public const string symbolPlant = "symbol_plant";

    /// <summary>
    /// Symbol of a stable.
    /// </summary>
    public const string symbolFeed = "symbol_feed";
}
