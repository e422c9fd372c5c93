// Stands in for the Firebase Unity SDK core (Firebase.FirebaseApp): the dependency check, answered Available on the next frame (as the SDK answers later, never within the asking frame).
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus { Available }

	public static class FirebaseApp
	{
		public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			var check = new TaskCompletionSource<DependencyStatus>();
			PluginHost.Post(() => check.SetResult(CheckDependencies()));
			return check.Task;
		}
	}
}
