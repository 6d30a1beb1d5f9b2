/*
 * Create returns default(T), which is null for a class, and IsBuildingPlayer is always false.
 */
namespace PrefabEvolution {

	public static class Utils {

		public static T Create<T>() where T : class, new() {
			return default(T);
        }
		
		public static bool IsBuildingPlayer {
			get { return false; }
		}
	}
}
