// Stand-in for the Google Analytics plugin: nothing is sent; each hit is logged with Debug.Log and
// kept in Hits.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour {
    /// <summary>Every hit in order, as logged: "start session", "user id ...", "screen ...", "stop session".</summary>
    public readonly List<string> Hits = new List<string>();
    public bool SessionActive { get; private set; }
    public string UserId { get; private set; }

    public void StartSession() {
        SessionActive = true;
        Hit("start session");
    }

    public void StopSession() {
        SessionActive = false;
        Hit("stop session");
    }

    public void SetUserIDOverride(string userId) {
        UserId = userId;
        Hit("user id " + userId);
    }

    public void LogScreen(AppViewHitBuilder builder) {
        Hit("screen " + builder);
    }

    void Hit(string text) {
        Hits.Add(text);
        Debug.Log("GoogleAnalyticsV4: " + text);
    }
}

/// <summary>A screen-view hit, built by chaining its setters.</summary>
public class AppViewHitBuilder {
    public string ScreenName { get; private set; }
    public readonly SortedDictionary<int, string> CustomDimensions = new SortedDictionary<int, string>();

    public AppViewHitBuilder SetScreenName(string screenName) {
        ScreenName = screenName;
        return this;
    }

    public AppViewHitBuilder SetCustomDimension(int index, string value) {
        CustomDimensions[index] = value;
        return this;
    }

    /// <summary>e.g. "Start screen cd1=abc".</summary>
    public override string ToString() {
        return ScreenName + string.Concat(CustomDimensions.Select(d => " cd" + d.Key + "=" + d.Value));
    }
}
