/*
 * Holds the achievement, leaderboard and in-app product templates read from JSON, plus the public
 * key string. Init must run after deserialization to build the lookup tables, keyed by each
 * template's Key. The tables are marked JsonIgnore so they are never serialized.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameSettings
{
    public AchievementTemplate[] Achievements;
    [JsonIgnore]
    public Dictionary<string, AchievementTemplate> AchievementTable;

    public LeaderboardTemplate[] Leaderboards;
    [JsonIgnore]
    public Dictionary<string, LeaderboardTemplate> LeaderboardTable;

    public string Base64EncodedPublicKey;

    public InAppProductTemplate[] InAppProducts;
    [JsonIgnore]
    public Dictionary<string, InAppProductTemplate> InAppProductTable;

    public static string[] puchase_item_ids = { "arm_item_11000", "arm_item_22000", "arm_item_5500", "arm_item_1100" };
    /// <summary>
    /// The two static arrays are parallel by index, so "arm_item_5500" at index 2 pairs with 550.
    /// </summary>
    public static int[] rewards = { 1200, 2600, 550, 100 };

    /// <summary>
    /// Dictionary.Add throws on a duplicate Key, and a null array throws when iterated, so each
    /// array must be present with unique keys.
    /// </summary>
    public void Init()
    {
        AchievementTable = new Dictionary<string, AchievementTemplate>();
        foreach (var achievement in Achievements)
        {
            AchievementTable.Add(achievement.Key, achievement);
        }

        InAppProductTable = new Dictionary<string, InAppProductTemplate>();
        foreach (var product in InAppProducts)
        {
            InAppProductTable.Add(product.Key, product);
        }

        LeaderboardTable = new Dictionary<string, LeaderboardTemplate>();
        foreach (var leaderboard in Leaderboards)
        {
            LeaderboardTable.Add(leaderboard.Key, leaderboard);
        }
    }
}
