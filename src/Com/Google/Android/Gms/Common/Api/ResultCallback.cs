/*
 * Callback contract that receives a finished result R, where R must be a Result type.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R>
		where R : Com.Google.Android.Gms.Common.Api.Result
	{
		void onResult(R arg_Result_1);
	}
}
