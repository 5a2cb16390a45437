using GameFramework.Event;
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
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, (sender, e) => replies++);
            LoginPage login = App.Page<LoginPage>();
            login.Model.Password = "secret";
            login.Model.Login();
            App.Frames(0.1f);
            Assert.Equal(new[] { "账号密码不能为空" }, App.Tips);
            Assert.Null(App.Page<LoadingPage>());

            App.Frames(1.5f);
            Assert.Single(App.Tips);
            App.Frames(0.3f);
            Assert.Empty(App.Tips);
            App.RunUntil(() => true);
            Assert.Equal(0, replies);
        }
    }
}
