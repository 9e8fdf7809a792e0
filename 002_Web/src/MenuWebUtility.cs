/*
 * Wraps one web request for menu code. ExecuteCoroutine runs a MenuWebOperator to completion and
 * records its response, Result and error code. Execute starts the same coroutine through UniRx
 * without waiting, so callers then poll IsRunning and Result.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;


/// <summary>
/// Web通信のユーティリティークラス.
/// </summary>
public class MenuWebUtility<Req, Res> where Req : WebOperator.RequestMessage, new() where Res : class, new()
{
	/// <summary>通信の結果.</summary>
	public enum ResultId
	{
		// なし.
		None,
		
		// 失敗.
		Error,
		
		// 完了.
		Complete,
	}
	
	
	private Req request_;
	
	private Res response_;
	
	private int errorCode_;
	
	/// <summary>
	/// These codes are copied into the operator when a request starts, so they must be added before
	/// ExecuteCoroutine or Execute is called.
	/// </summary>
	private List<int> exceptCode_ = new List<int>();

	private MenuWebOperator<Res> webOp_ = null;
	
	private ResultId resId_;
	
	
	/// <summary>実行しているか.</summary>
	public bool IsRunning
	{
		get { return webOp_ != null; }
	}
	
	/// <summary>結果取得.</summary>
	public ResultId Result
	{
		get { return resId_; }
		set { resId_ = value; }
	}
	
	/// <summary>レスポンス取得.</summary>
	public Res Response
	{
		get { return response_; }
	}
	
	/// <summary>エラーコード取得.</summary>
	public int ErrorCode
	{
		get { return errorCode_; }
	}
	
	/// <summary>エラー無視リスト.</summary>
	public List<int> ExceptErrorCode
	{
		get { return exceptCode_; }
	}
	
	/// <summary>エラーが起きたか.</summary>
	public bool HasError
	{
		get { return Result == ResultId.Error; }
	}
	
	/// <summary>成功したか.</summary>
	public bool IsComplete
	{
		get { return Result == ResultId.Complete; }
	}
	
	
	/// <summary>実行.</summary>
	public void Execute(Req request)
	{
		request_ = request;
		Observable.FromCoroutine(ExecuteCoroutine).Subscribe();
	}

	public IEnumerator ExecuteCoroutine(Req request)
	{
		try
		{
			errorCode_ = 0;
			
			// Result stays None while the request is in flight.
			resId_ = ResultId.None;
			webOp_ = new MenuWebOperator<Res>(request);
			webOp_.rescodeWhiteList_.AddRange(exceptCode_);
			yield return webOp_;
			
			response_ = webOp_.Success;
		}
		finally // 必ず抜ける or 処理が終了した直後にもう一度引数のブロックを通る.
		{
			// Complete is the default outcome. It becomes Error, with the operator's result code,
			// only when the operator reports an error.
			resId_ = ResultId.Complete;
			
			if (webOp_.Error)
			{
				resId_ = ResultId.Error;
				errorCode_ = webOp_.Rescode;
			}
			
			webOp_ = null;
		}

		// 待たないと処理が終わってない状態になる.
		yield return null;
	}
	
	private IEnumerator ExecuteCoroutine()
	{
		yield return ExecuteCoroutine(request_);
	}
}
