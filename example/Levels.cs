using System.Collections.Generic;
using System.Linq;
using static Build;

public partial class Data
{
    /// <summary>Per restaurant (0 to 3), its levels "Level 1" to "Level 12".</summary>
    public List<List<LevelConfig>> Levels;

    partial void CreateLevels()
    {
        Levels = Enumerable.Range(1, Restaurants).Select(r => Enumerable.Range(1, 12).Select(l => Level(r, l)).ToList()).ToList();
    }

    private LevelConfig Level(int restaurant, int level) => Asset<LevelConfig>($"Level {level}")
        .Set("_restaurantSceneName", $"Restaurant{restaurant}").Set("_starRequirements", new[] { 10, 20, 30 });
}
