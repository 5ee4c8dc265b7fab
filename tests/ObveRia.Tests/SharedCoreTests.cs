/*
 * Checks two shared pieces without a running app. One is TranslateExtension's lookup of resource
 * text under English and Myanmar cultures, including missing keys. The other is FloatingMenu's
 * showing and hiding of added rows. The translation test changes the process-wide culture on
 * CrossMultilingual.Current and restores it in finally, so later tests see the culture they
 * started with.
 */
using System.Globalization;
using CrossFAB.Controls;
using ObveRia.Helpers;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xunit;

namespace ObveRia.Tests;

public class SharedCoreTests
{
    [Fact]
    public void TranslateGivesTheEnglishTextInEitherLanguage()
    {
        var before = CrossMultilingual.Current.CurrentCultureInfo;
        try
        {
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("en");
            Assert.Equal("OK", new TranslateExtension { Text = "txt_GeneralBtnOk" }.ProvideValue(null));
            // GetValueFromDic takes a key and a default; the default comes back only when the key
            // is missing.
            Assert.Equal("No connection", TranslateExtension.GetValueFromDic("NetworkConnection_Alert_Title", "x"));
            // welcome is a static value already translated for English.
            Assert.Equal("Welcome", TranslateExtension.welcome);

            // Myanmar has no translations yet: the English text shows.
            CrossMultilingual.Current.CurrentCultureInfo = new CultureInfo("my");
            // The text passed here is the English wording itself, and it comes back unchanged
            // under "my".
            Assert.Equal("Leave Request", new TranslateExtension { Text = "Leave Request" }.ProvideValue(null));

            // A key the resources lack: the default, or the key itself in XAML.
            Assert.Equal("fallback", TranslateExtension.GetValueFromDic("NoSuchKey", "fallback"));
            Assert.Equal("NoSuchKey", new TranslateExtension { Text = "NoSuchKey" }.ProvideValue(null));
        }
        finally
        {
            CrossMultilingual.Current.CurrentCultureInfo = before;
        }
    }

    [Fact]
    public void FloatingMenuRevealsItsRowsAndRunsExtraCommand()
    {
        var ran = 0;
        var menu = new FloatingMenu { OpenIcon = "add.png", CloseIcon = "close.png" };
        menu.ExtraCommand = new Command(() => ran++);
        var row = new StackLayout();
        menu.Children.Add(row);
        // A child added to the menu starts hidden until the menu is revealed.
        Assert.False(row.IsVisible);

        // Children[0] is the menu's own button, so the added row sits after it.
        var main = (FloatingButton)menu.Children[0];
        main.OnClickCommand.Execute(null);
        Assert.True(menu.isRevealed);
        Assert.True(row.IsVisible);
        // One execution of the button's command both reveals the rows and runs ExtraCommand once.
        Assert.Equal(1, ran);

        // Collapse clears isRevealed and hides the rows again.
        menu.Collapse();
        Assert.False(menu.isRevealed);
        Assert.False(row.IsVisible);
    }
}
