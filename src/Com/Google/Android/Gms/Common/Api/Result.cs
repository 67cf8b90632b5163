/*
 * Interface for an API result that reports its outcome through getStatus.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface	Result
	{
		Status getStatus();
	}
}
