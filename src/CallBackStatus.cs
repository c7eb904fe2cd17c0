/*
 * Two-valued outcome, succeeded or failed, for reporting how a callback ended.
 */
using UnityEngine;

public enum CallBackStatus
{
	SUCCEED,FAILURE
}
