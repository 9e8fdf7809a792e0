/*
 * A ScriptableObject that picks the backend (Vulcan or AWS) and carries its settings and build
 * flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleConfig : ScriptableObject
{
	private const string AssetName = "AssetBundleConfig";

	public ConnectedTo	connectedTo_;
	public enum ConnectedTo
	{
		Vulcan	=	0,
		AWS		=	1,
	};

	public AmazonS3Config	s3_;

	public int				vulcanAssetId_;

	public bool				simulation_;
	public bool				encrypt_;

	public List<string> buildinAssetBundleNames_ = new List<string>();

	/// <summary>
	/// Returns null when no asset of this name exists under Resources.
	/// </summary>
	public static AssetBundleConfig Get()
	{
		return Resources.Load<AssetBundleConfig>(AssetName);
	}
}
