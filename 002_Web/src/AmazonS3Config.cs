/*
 * Holds serializable S3 and Cognito settings as strings, and resolves each region string to a
 * RegionEndpoint by reflecting over the public static fields of that name.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;
using Amazon;
using System.Reflection;

[System.Serializable]
[DataContract]
public class AmazonS3Config
{
	[DataMember]
	public string bucket;
	[DataMember]
	public string poolid;
	[DataMember]
	public string cognitoregion;
	[DataMember]
	public string clientregion;
	
	public AmazonS3Config()
	{

	}
	public Amazon.RegionEndpoint CognitoRegion
	{
		get
		{
			// The name must match a static field exactly, including case; an unknown name gives
			// null here and throws below, while a null string makes GetField itself throw.
			var field = typeof(RegionEndpoint).GetField(this.cognitoregion);
			if (field == null)
			{
				throw new Exception(string.Format("{0}は存在しません", this.cognitoregion));
			}
			return (RegionEndpoint)field.GetValue(null);
		}
	}
	public Amazon.RegionEndpoint ClientRegion
	{
		get
		{
			var field = typeof(RegionEndpoint).GetField(this.clientregion);
			if (field == null)
			{
				throw new Exception(string.Format("{0}は存在しません", this.clientregion));
			}
			return (RegionEndpoint)field.GetValue(null);
		}
	}
}
