/// <summary>
/// Three static methods with empty bodies, so each call has no effect.
/// </summary>
public class HeroStats
{
	public static void SkillHighestLevel(int level) {}
	public static void SkillLearnCount() {}
	public static void BuyArticleCount() {}
}
