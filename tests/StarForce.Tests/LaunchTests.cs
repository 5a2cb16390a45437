/*
 * Checks the launch sequence on a kept data folder. The splash stays up for about two seconds,
 * then opens the first-run guide above the login page. Once the guide is agreed, a second launch
 * on the same folder goes straight to login.
 */
using UnityEngine;
using Xunit;

namespace StarForce.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void SplashOpensLoginAndTheFirstRunGuideOnlyOnce()
        {
            string data = App.NewDataFolder();
            App.Launch(data);
            Assert.IsType<StartPage>(App.Pages[0]);
            App.Frames(1.9f);
            Assert.Null(App.Page<LoginPage>());

            App.Frames(0.2f);
            Assert.Null(App.Page<StartPage>());
            Assert.IsType<FristShowPage>(App.Pages[0]);
            Assert.IsType<LoginPage>(App.Pages[1]);
            App.Page<FristShowPage>().Model.Agree();
            Assert.IsType<LoginPage>(App.Pages[0]);

            App.Launch(data);
            App.Frames(2.1f);
            Assert.IsType<LoginPage>(Assert.Single(App.Pages));
        }
    }
}
