using UnityEngine;

/// <summary>
/// Only Success is zero, and any other value is a failure.
/// </summary>
public enum MapMultiJoinStanbyRoomResult
{
	Success					= 0,	// 成功.
	AlreadyExecuting		= 1,	// すでに実行中.
	Disconnected			= 2,	// 切断されている.
}
