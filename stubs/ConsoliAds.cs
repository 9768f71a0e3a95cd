// Stand-in for the ConsoliAds ad SDK: shows no ad and prints one line a call. A rewarded video is
// never watched here; only a test's own call sets the next one to count as watched.
public class ConsoliAds
{
    public static readonly ConsoliAds Instance = new ConsoliAds();

    public System.Action onRewardedVideoWatched, onRewardedVideoNotWatched;
    public bool nextVideoWatched;

    public void initialize(bool userConsent)
    {
        System.Console.WriteLine("ad: initialize");
    }

    public void LoadRewarded(int sceneIndex)
    {
        System.Console.WriteLine("ad: load rewarded " + sceneIndex);
    }

    /// <summary>
    /// Reports the result of the video once, to the handlers set last.
    /// </summary>
    public void ShowRewardedVideo(int sceneIndex)
    {
        System.Console.WriteLine("ad: rewarded " + sceneIndex);
        var result = nextVideoWatched ? onRewardedVideoWatched : onRewardedVideoNotWatched;
        nextVideoWatched = false;
        result?.Invoke();
    }

    public void ShowInterstitial(int sceneIndex)
    {
        System.Console.WriteLine("ad: interstitial " + sceneIndex);
    }
}
