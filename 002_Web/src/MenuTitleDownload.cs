/*
 * Shows the asset download dialog and runs the download. The constructor creates the dialog, sets
 * progress to zero and turns the byte total into whole megabytes for the confirmation text;
 * StartDownload runs ProcDownloadCoroutine on a component of the dialog. The coroutine asks the
 * player to confirm, then downloads and sets up the bundles while SetProgress moves the slider and
 * percent text. It ends with ResultId set to Complete or Error, which the caller polls; Destroy
 * removes the dialog.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuTitleDownload
{
    private Transform root_;
    private Slider slider_;
    private TextMeshProUGUI progress_;
    private IObservable<AssetBundleProperty> downloadList_;
    private long downloadfileSize_;
    private Result resultId_;
    private starling.CachedGameObject cachedObj_ = new starling.CachedGameObject("UI/Download/Download");

    public enum Result
    {
        None,
        Complete,
        Error,
    }

    public MenuTitleDownload(Transform parent, IObservable<AssetBundleProperty> headerStream, long downloadFileSize)
    {
        GameObject obj = MenuInstantiateObject.Instantiate(parent, cachedObj_.I, "Download");
        root_ = obj.transform;
        slider_ = root_.Find("Slider").GetComponent<Slider>();
        progress_ = root_.Find("TextProgress").GetComponent<TextMeshProUGUI>();
        SetProgress(0.0f);
        resultId_ = Result.None;

        downloadList_ = headerStream;

        // Integer division rounds down, and anything under 1 MB shows as 1: 500000 bytes gives 0
        // and then 1, while 3500000 bytes gives 3.
        downloadfileSize_ = downloadFileSize / 1024 / 1024;
        if (downloadfileSize_ <= 0) downloadfileSize_ = 1;
    }

    public Result ResultId
    {
        get
        {
            return resultId_;
        }
    }

    public void StartDownload()
    {
        MenuCoroutineComponent comp = root_.gameObject.AddComponent<MenuCoroutineComponent>();
        comp.SetCoroutine(new MenuCoroutineFunc(ProcDownloadCoroutine));
    }

    private IEnumerator ProcDownloadCoroutine()
    {
        // ResultId stays None while the dialog and download run, so a caller waiting for a change
        // keeps waiting.
        resultId_ = Result.None;

        string downloadTitle = MixedTextMasterData.GetValue("MenuDialogDataDownloadTitle");
        string downloadMsg = string.Format(MixedTextMasterData.GetValue("MenuDialogDataDownloadMsg"), downloadfileSize_);
        bool isCancel = false;
        // Answer 0 (No) cancels and reports Error, the same result as a failed download.
        yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNo(downloadTitle, downloadMsg, (int num) => isCancel = num == 0);
        if (isCancel)
        {
            resultId_ = Result.Error;
            yield break;
        }

        Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuDownload);
        // DownloadFromServer reads the manifest stream and reports progress to SetProgress, and
        // its result feeds SetupDownloadData. On any exception, the Catch sets Error and switches
        // to the error dialog's stream, so StartAsCoroutine finishes only after that dialog
        // closes.
        yield return AssetBundleManager.SetupDownloadData(
                        AssetBundleManager.DownloadFromServer(downloadList_, SetProgress)
                     )
                     .ToObservable()
                     .Catch((Exception exception)=> {
                            resultId_ = Result.Error;
                            return SingletonBehaviour<TopDialogManager>.Instance.ShowErrorWithId("DataDownloadAndSetupErrorDialogTitle", "DataDownloadAndSetupErrorDialogMessage").ToObservable();
                     })
                     .StartAsCoroutine();

        if (resultId_ == Result.Error)
        {
            resultId_ = Result.Error;
            yield break;
        }

        SetProgress(1.0f);
        resultId_ = Result.Complete;

        yield return null;
    }

    private void SetProgress(float rate)
    {
        this.slider_.value = rate;
        // P0 formats the rate as a whole percentage using the current culture, for example 0.5
        // shows as 50 with a percent sign.
        this.progress_.text = rate.ToString("P0");
    }

    public void Destroy()
    {
        // A second call finds root_ null and returns.
        if (this.root_ == null)
        {
            return;
        }
        GameObject.Destroy(this.root_.gameObject);
        this.root_ = null;
    }
}
