/*
 * Declares a result type that exposes its status, and a generic callback restricted to such
 * results.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Com.Google.Android.Gms.Common.Api.Status getStatus();
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
    public interface ResultCallback<R> where R : Result
    {
		void onResult(R arg_Result_1);
	}
}
