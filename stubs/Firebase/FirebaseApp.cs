// Stands in for the Firebase Unity SDK core (Firebase.FirebaseApp): the dependency check, answered Available at once.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus { Available }

	public static class FirebaseApp
	{
		public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync() { return Task.FromResult(CheckDependencies()); }
		public static Task FixDependenciesAsync() { return Task.FromResult(0); }
	}
}
