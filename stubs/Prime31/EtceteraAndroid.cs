// Stands in for the Prime31 Etcetera plugin for Android (EtceteraAndroid): no dialog is shown; the alerts
// and review prompts are recorded.
using System.Collections.Generic;

public static class EtceteraAndroid
{
    public static readonly List<string> alerts = new List<string>();
    public static readonly List<string> reviewPrompts = new List<string>();

    static EtceteraAndroid() { UnityEngine.Host.ResetHooks += () => { alerts.Clear(); reviewPrompts.Clear(); }; }

    public static void showAlert(string title, string message, string positiveButton) { alerts.Add(title + ": " + message); }
    /// <summary>Records the request; the prompt itself would come after the given launches and hours.</summary>
    public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, string packageName)
    {
        reviewPrompts.Add("later: " + title);
    }
    public static void askForReviewNow(string title, string message, string packageName) { reviewPrompts.Add("now: " + title); }
}
