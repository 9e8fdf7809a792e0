/*
 * Locates the local data folder. A ScriptableObject asset named LocalDataTarget is loaded once
 * from Resources and cached, and GetPath joins its path_ to Application.persistentDataPath.
 */
using UnityEngine;
using System.IO;
using System;

/// <summary>
/// プラットフォーム間でDataの所在が異なると、
/// どうにもバグが出がちになるのでここで一元管理する。
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/LocalDataTarget", fileName = "LocalDataTarget")]
public class LocalDataTarget : ScriptableObject
{
	/// <summary>保存場所</summary>
	public string path_;

	/// <summary>唯一のインスタンス</summary>
	private static LocalDataTarget instance_;

	public static LocalDataTarget Get()
	{
		if( instance_ == null )
		{
			instance_	= Resources.Load< LocalDataTarget >( "LocalDataTarget" );
			if( instance_ == null )
			{
				// A missing asset throws instead of returning null, and the cache stays empty, so
				// the next call tries to load it again.
				throw new Exception( "LocalDataTargetがみつからない" );
			}
		}
		return instance_;
	}

	/// <summary>
	/// 保存場所のフルパスを返す
	/// </summary>
	/// <returns></returns>
	public static string GetPath()
	{
		return Path.Combine( Application.persistentDataPath, LocalDataTarget.Get().path_ );
	}
}
