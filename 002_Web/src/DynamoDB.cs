/*
 * Sends telemetry messages to DynamoDB from a GameObject that persists across scenes, and keeps
 * unsent messages in a local cache. Create finds or makes the object. Start builds Cognito
 * credentials, a client and a DynamoDBContext, then starts the Process coroutine. Process first
 * restores the cache from local storage. After that it checks the shared MessageBuilder each
 * frame: when the builder holds chunks, the built message is pushed to the cache, the cache is
 * saved, the message is sent until DynamoDB accepts it, and the cache is saved again.
 */
using System;
using System.Collections;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.DataModel;
using Amazon.Runtime;
using UnityEngine;

/// <summary>
/// DynamoDB
/// </summary>
public class DynamoDB : MonoBehaviour
{
    private const string ObjectName = "DynamoDB";   //!< オブジェクト名.
    private AWSCredentials credentials_;            //!< 認証キー.
    private DynamoDBContext context_;
    private Telemetry.MessageCache cache_ = new Telemetry.MessageCache();   //!< メッセージキャッシュ.

	/// <summary>
	/// 生成処理.
	/// </summary>
	/// <returns>DynamoDB</returns>
    public static DynamoDB Create()
    {
        // Reusing an object found by name means repeated calls return the same component instead
        // of starting a second sender.
        var go = GameObject.Find(ObjectName);
        if (go == null)
		{
            go = new GameObject(ObjectName, typeof(DynamoDB));
		}

        // Keeps the sender and its running coroutine alive across scene loads.
        DontDestroyOnLoad(go);

        var instance = go.GetComponent<DynamoDB>();
		if (instance == null)
		{
            instance = go.AddComponent<DynamoDB>();
		}

        return instance;
    }

	/// <summary>
	/// スタート処理.
	/// </summary>
    void Start()
    {
        UnityInitializer.AttachToGameObject(this.gameObject);

        var identityPoolId = ResourceLoader.Load<Obfuscate>("Key/DynamoDBIdentityPoolId", ResourceLoader.DataFolder.Root);
        var cognitoIdentityRegion = RegionEndpoint.GetBySystemName(RegionEndpoint.APNortheast1.SystemName);
		// クレデンシャル作成に必要なリジョン（サーバの場所）はIdentityPoolと同じ場所に設定するとよい
        var dynamoDbRegion = RegionEndpoint.GetBySystemName(RegionEndpoint.APNortheast1.SystemName);

        credentials_ = new CognitoAWSCredentials(identityPoolId.Data, cognitoIdentityRegion);
        var client = new AmazonDynamoDBClient(credentials_, dynamoDbRegion);
        // Process reads context_, so the coroutine is started only after this line.
        context_ = new DynamoDBContext(client);

        StartCoroutine(this.Process());
    }

	/// <summary>
	/// メインプロセス.
	/// </summary>
	/// <returns>IEnumerator</returns>
    IEnumerator Process()
    {
		// ローカルキャッシュから読み込む
		var load = SaveLoadUtility.LoadByLocal<Telemetry.MessageCache>();
		// A null load, or a load with no result, leaves the empty cache that the field was created
		// with.
		if (load != null)
		{
			// ロードが完了するまで待つ
			yield return load;

			// 結果があれば反映
			if (load.Result != null)
			{
				// キャッシュに反映
				cache_ = load.Result;
			}
		}

        while (true)
        {
            Telemetry.MessageBuilder msgBuilder = Telemetry.MessageBuilder.Instance;

			if (!msgBuilder.Empty)
			{
				Telemetry.Message message = msgBuilder.Build();
				// Clearing right after Build lets chunks added later go into the next message.
				msgBuilder.Clear();

				this.cache_.Push(message);
				yield return SaveLoadUtility.SaveByLocal(this.cache_);

				// The send is repeated until the message is saved.
				bool saveCompleted = false;

				do
				{
					// The wait below holds until the callback has answered.
					bool sendCompleted = false;

					this.context_.SaveAsync(message, result =>
					{
						var exception = result.Exception;
						if (exception == null)
						{
							this.cache_.Pop();
							saveCompleted = true;
						}
						sendCompleted = true;
					});

					while (!sendCompleted)
					{
						yield return null;
					}
				} while (!saveCompleted);

				// キャッシュを読み送信失敗でたまったら、ローカルに保存
				yield return SaveLoadUtility.SaveByLocal(this.cache_);
			}
			else
			{
				yield return null;
			}
        }
	}
}
