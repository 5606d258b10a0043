/*
 * Quality tiers, Low to Cinematic, and an interface reporting the current one.
 */
namespace Eclipse
{
	public enum QualityLevel
	{
		Low,
		Medium,
		High,
		Cinematic
	}

	public interface IQualityLevelProvider
	{
		QualityLevel GetQualityLevel();
	}
}
