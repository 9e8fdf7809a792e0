using UnityEngine;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
///	各プラットフォームに合わせたDeployGateへのログ送信基底
/// </summary>
/// <remarks>
///	継承先では親メソッドを呼び出す必要は無い。
/// クロスプラットフォームとして、基底クラスではログ送信先のエディタメソッドを用意するが、処理を実行しない
/// </remarks>
class Deploygate
{
	/// <summary>
	///	Errorログの送信。Log(LogType.Error,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal virtual void LogErrorToDeploygate(string value)
	{

	}

	/// <summary>
	///	Warningログの送信。Log(LogType.Warning,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal virtual void LogWarnToDeploygate(string value)
	{

	}

	/// <summary>
	///	DeployGateへの通常ログの送信。Log(LogType.Log,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal virtual void LogInfoToDeploygate(string value)
	{

	}
	
	/// <summary>
	///	DeployGateへの冗長ログ。Log(LogType.Assert,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal virtual void LogVerboseToDeploygate(string value)
	{

	}

	/// <summary>
	///	DeployGateへのデバッグログの送信。Log(LogType.Log,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal virtual void LogDebugToDeploygate(string value)
	{

	}

	/// <summary>
	///	自クラスのインスタンス化
	/// </summary>
	/// <returns></returns>
	internal static Deploygate Create()
	{
		// The base class does nothing, so every log call is a no-op unless a platform subclass is
		// created instead.
		return new Deploygate();
	}	
}

/// <summary>
///	Android上でDeployGateへのログ送信を実装したクラス
/// </summary>
/// <remarks>
///	実装コード自身はjavabridgeプラグインを呼び出す。
/// </remarks>
class DeployGateForAndroid : Deploygate
{
	/// <summary>
	///	DeployGateアンドロイド用プラグインの名称
	/// </summary>
	const string dllName_ = "javabridge";

	/// <summary>
	/// 発信元のスレッド. 別スレッドからのログは送信しない
	/// </summary>
	Thread thread_;

	/// <summary>
	///	外部プラグインとのメソッド関連付け
	/// </summary>
	[DllImport(dllName_)]
	private static extern void DeployGateInstall();

	/// <summary>
	///	DeployGateログ送信メソッド
	///	<param name="methodName">DeployGate送信タグ</param>
	///	<param name="value">送信内容</param>
	/// </summary>
	[DllImport(dllName_)]
	private static extern void DeployGateLog(string methodName, string value);

	/// <summary>
	///	初期化
	/// </summary>
	internal DeployGateForAndroid()
	{
		// The constructing thread is recorded so that only that thread later sends logs. The
		// native plugin is installed once, per instance.
		thread_ = Thread.CurrentThread;
		DeployGateInstall();
	}

	/// <summary>
	///	送信メソッド共通メソッド
	/// </summary>
	void Send(string callFuncName, string value)
	{
		// Calls from any other thread are dropped silently rather than passed into the native
		// plugin.
		if (thread_ == Thread.CurrentThread) {
			DeployGateLog (callFuncName, value);
		}
	}

	/// <summary>
	///	Errorログの送信。Log(LogType.Error,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal override void LogErrorToDeploygate(string value)
	{
		Send("DeployGateLogError", value);
	}

	/// <summary>
	///	Warningログの送信。Log(LogType.Warning,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal override void LogWarnToDeploygate(string value)
	{
		Send("DeployGateLogWarn", value);
	}

	/// <summary>
	///	DeployGateへの通常ログの送信。Log(LogType.Log,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal override void LogInfoToDeploygate(string value)
	{
		Send("DeployGateLogInfo", value);
	}

	/// <summary>
	///	DeployGateへの冗長ログ。Log(LogType.Assert,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal override void LogVerboseToDeploygate(string value)
	{
		Send("DeployGateLogVerbose", value);
	}

	/// <summary>
	///	DeployGateへのデバッグログの送信。Log(LogType.Log,)相当
	/// </summary>
	/// <param name="value">送信内容</param>
	internal override void LogDebugToDeploygate(string value)
	{
		Send("DeployGateLogDebug", value);
	}
}
