/*
 * Serializable level records, each naming its scene, with Locked, Unlocked or Rewarded progress.
 */
namespace Levels
{
	public enum Progress
	{
		Locked,
		Unlocked,
		Rewarded
	}

	[System.Serializable]
	public class Level
	{
		public string area;
		public string displayName;
		public string scene;
		public Progress progress;
	}
}
