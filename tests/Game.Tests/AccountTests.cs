/*
 * Drives the account panel, the start scene UI and the ad launcher through host frames. It checks
 * which parts are shown, which requests, URLs and analytics hits result, and which scene stays
 * loaded. The constructor gives every public GameObject field of the panel a new object with Text
 * and TextLocalization, and every public Component field a new component of that type, so each
 * handler has objects to switch. Tests step the host themselves wherever an answer comes a frame
 * later.
 */
using System.Linq;
using Assets.SyranexAPI.Scripts;
using Assets.SyranexAPI.Scripts.SyranexLocalization;
using Assets.SyranexAPI.Scripts.UI;
using Assets.SyranexAPI.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

/// <summary>The account panel, the start scene and the ad scene against the refusing Syranex and Airpush stand-ins.</summary>
public class AccountTests : SceneTest {
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with its own panel.
    /// </summary>
    readonly FNUIUserPanel panel = Make<FNUIUserPanel>("panel");

    public AccountTests() {
        foreach (var f in typeof(FNUIUserPanel).GetFields())
            if (f.FieldType == typeof(GameObject)) {
                var go = new GameObject(f.Name);
                go.AddComponent<Text>();
                go.AddComponent<TextLocalization>();
                f.SetValue(panel, go);
            } else if (typeof(Component).IsAssignableFrom(f.FieldType))
                f.SetValue(panel, new GameObject(f.Name).AddComponent(f.FieldType));
    }

    // The panel's parts for an unpaid copy (the first six) and for a licensed one, 1 where shown.
    string State() => string.Concat(new[] { panel.BuyButton, panel.RestoreButtonLink, panel.RegisterButton, panel.LoginButtonLink,
        panel.TrialEndText, panel.TrialInfo, panel.BackButton, panel.PurchaseInfo, panel.StatusText, panel.SettingsPanel,
        panel.LoginButton, panel.UserInfo }.Select(g => g.activeSelf ? 1 : 0));

    /// <summary>
    /// After StartPanel the six unpaid-copy parts show and the offer is recorded as 1. Buy and
    /// restore each send one request and leave the panel as it was. Setting the billing flag by
    /// hand then gives 000000111110, which is every licensed part except UserInfo.
    /// </summary>
    [Fact]
    public void PanelShowsTheUnpaidStateAndBuyAndRestoreAnswerUnpaid() {
        Host.Step();
        panel.StartPanel();
        Assert.Equal("111111000000", State());
        Assert.Equal(1, PlayerPrefs.GetInt("SyranexStoreOffered"));
        panel.OnBuyButtonClick();
        panel.OnBillingBuy();
        panel.OnRestoreButtonClick();
        panel.OnBillingRestore();
        // Requests builds up on the shared billing instance, so only the last two are compared.
        Assert.Equal(new[] { "FullGamePurchase", "Restore" }, SyranexAPIBilling.Instance.Requests.TakeLast(2));
        Assert.Equal("111111000000", State());
        // The purchased flag lives on the shared Instance, so finally puts it back even when an
        // assert fails. This keeps it from leaking into other tests.
        try {
            SyranexAPIBilling.Instance.SetPurchasedForTest(true);
            panel.UpdatePanel();
            Assert.Equal("000000111110", State());
            Assert.Equal("Full access", panel.StatusText.GetComponent<Text>().text);
        } finally {
            SyranexAPIBilling.Instance.SetPurchasedForTest(false);
        }
    }

    [Fact]
    public void LoginFormRefusesBadInputAndSignInIsRefused() {
        Host.Step();
        panel.OnLoginButtonClick();
        // Each pair breaks one rule: no email, no @, no dot after the @, or a five-character
        // password. The last email stays in the field for the sign-in that follows.
        foreach (var (email, password) in new[] { ("", "secret1"), ("ann.mail.example", "secret1"), ("ann@mail", "secret1"), ("ann@mail.example", "12345") }) {
            (panel.EmailInputField.text, panel.PasswordInputField.text) = (email, password);
            panel.OnSendCredentialsButtonClick();
            Assert.True(panel.LoginInputError.activeSelf && panel.LoginPanelStart.activeSelf);
            panel.OnTextInput();
            Assert.False(panel.LoginInputError.activeSelf);
        }
        panel.PasswordInputField.text = "secret1";
        panel.OnSendCredentialsButtonClick();
        Assert.True(panel.LoginPanelWait.activeSelf);
        panel.OnLoginBackgroundClick();
        Assert.True(panel.LoginPanel.activeSelf);
        // The refusal arrives only on the next frame, which hides the wait panel and shows the
        // error.
        Host.Step();
        Assert.True(panel.LoginPanelError.activeSelf && !panel.LoginPanelWait.activeSelf);
        Assert.Equal("Wrong email or password", panel.LoginPanelErrorMessageText.GetComponent<Text>().text);
        panel.OnBackButtonClick();
        Assert.True(panel.LoginPanelStart.activeSelf);
    }

    [Fact]
    public void FirstRegisterOrAppClickOffersTheStoreThenTheChoiceGoesOn() {
        (panel.SyranexNetworkRegisterURL, panel.SyranexNetworkAppURL) = ("register", "app");
        panel.SyranexStoreInstallPanel.SetActive(false);
        panel.StartPanel();
        panel.OnRegisterLinkClick();
        Assert.True(panel.SyranexStoreInstallPanel.activeSelf);
        panel.OnSyranexStoreCancelButtonClick();
        Assert.Equal("register", Application.OpenedUrls.Last());
        // The offer is made once, so the second click goes on without it. Deleting
        // SyranexStoreOffered brings the offer back for the app button.
        panel.OnRegisterLinkClick();
        Assert.False(panel.SyranexStoreInstallPanel.activeSelf);
        PlayerPrefs.DeleteKey("SyranexStoreOffered");
        panel.OnFibNetworkButtonClick();
        Assert.True(panel.SyranexStoreInstallPanel.activeSelf);
        panel.OnSyranexStoreContinueButtonClick();
        Assert.Equal("app", Application.OpenedUrls.Last());
    }

    [Fact]
    public void ThePanelSceneLoadedAgainKeepsOnePanelObject() {
        Host.RegisterScene("Menu", () => Make<FNUIUserPanel>("menu panel"));
        for (int i = 0; i < 3; i++) { Host.LoadScene("Menu"); Host.Step(); }
        Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "menu panel");
        // Assert.True takes the panel through Object's bool conversion, so Instance must be set
        // and not destroyed.
        Assert.True(FNUIUserPanel.Instance);
    }

    [Fact]
    public void StartSceneShowsTheBlockReasonAndTheProgressAndAnalyticsStarts() {
        var ui = Make<SyranexStartSceneUI>("startUI");
        ui.ProgressbarForeground = new GameObject("fill").AddComponent<Image>();
        ui.ProgressBar = new GameObject("bar").AddComponent<RectTransform>();
        ui.ErrorText = Make<Text>("error");
        ui.ErrorText.gameObject.AddComponent<TextLocalization>();
        ui.ErrorText.gameObject.SetActive(false);
        var ga = Make<GoogleAnalyticsV4>("ga");
        Make<Analitycs>("analytics").componentAnalitycs = ga;
        var circle = Make<LoadingCircle>("circle");
        circle.CircleImage = circle.gameObject.AddComponent<Image>();
        // The first frame already shows the connection error, with the bar hidden and the fill at
        // half, before the analytics session starts. The second frame fills the bar and starts the
        // session.
        Host.Step();
        Assert.Equal("Connection error. Please try again later.", ui.ErrorText.text);
        Assert.True(ui.ErrorText.gameObject.activeSelf && !ui.ProgressBar.gameObject.activeSelf);
        Assert.Equal(0.5f, ui.ProgressbarForeground.fillAmount);
        Assert.False(ga.SessionActive);
        Host.Step();
        Assert.Equal(1f, ui.ProgressbarForeground.fillAmount);
        Assert.True(ga.SessionActive);
        Assert.Equal(2, ga.Hits.Count(h => h.StartsWith("screen Start screen")));
        Host.Run(1f);
        // The circle's fill must follow sin(Time.time)/2 + 0.5, compared to four decimals, so it
        // swings between 0 and 1.
        Assert.Equal(Mathf.Sin(Time.time) / 2 + 0.5f, circle.CircleImage.fillAmount, 4);
    }

    [Fact]
    public void AdSceneWithNoNetworkGoesBackToTheMenu() {
        Host.RegisterScene("MainMenuScene", () => new GameObject("menu"));
        Host.RegisterScene("AdsScene", () => Make<VirtualSkyLaunch>("ads").VirtualSkySceneIndex = Host.SceneIndex("AdsScene"));
        Host.LoadScene("AdsScene");
        Host.Step();
        Assert.Equal("MainMenuScene", Host.ActiveScene);
        // A further second must leave the menu as the active scene.
        Host.Run(1f);
        Assert.Equal("MainMenuScene", Host.ActiveScene);
        Assert.NotNull(GameObject.Find("menu"));
    }
}
