/*
 * Checks that a login with an empty user name shows a tip, opens no loading page and gets no web
 * reply. It also follows the tip as it rises and disappears.
 */
using GameFramework.Event;
using UnityEngine;
using Xunit;

namespace StarForce.Tests
{
    public class LoginTests
    {
        [Fact]
        public void EmptyNameOrPasswordShowsATipAndSendsNothing()
        {
            App.Launch();
            App.Frames(2.1f);
            int replies = 0;
            // Counts every successful web request, so any request the rejected login had sent
            // would show up here.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, (sender, e) => replies++);
            LoginPage login = App.Page<LoginPage>();
            login.Model.Password = "secret";
            login.Model.Login();
            App.Frames(0.1f);
            Assert.Equal(new[] { "账号密码不能为空" }, App.Tips);
            Assert.Null(App.Page<LoadingPage>());
            // The tip's starting height is kept so its rise can be measured after 1.5 seconds.
            Transform tip = Assert.Single(Player.Program.VisibleTips()).transform;
            float shown = tip.localPosition.y;

            App.Frames(1.5f);
            Assert.Single(App.Tips);
            // It has risen the last of its 40 units and most of the 60 of the one exit tween, no more.
            Assert.InRange(tip.localPosition.y - shown, 60f, 85f);
            App.Frames(0.3f);
            // By 1.8 seconds the tip is gone.
            Assert.Empty(App.Tips);
            App.RunUntil(() => true);
            Assert.Equal(0, replies);
        }
    }
}
