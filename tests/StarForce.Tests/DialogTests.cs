/*
 * Checks the shared UI pieces that GameEntry.UI opens. The two-button dialog is filled from
 * DialogParams and runs the action of the button pressed. The loading spinner turns with frame
 * time and closes on the frame after CloseLoading. A download that fails leaves an existing file
 * untouched.
 */
using System;
using System.IO;
using GameFramework;
using UnityEngine;
using Xunit;

namespace StarForce.Tests
{
    public class DialogTests
    {
        [Fact]
        public void DialogShowsItsTextsAndRunsTheChosenAction()
        {
            App.Launch();
            string chosen = null;
            // The four-argument Fill supplies the default button texts, cancel on the left and
            // confirm on the right. Sure runs the right action and closes the dialog.
            GameEntry.UI.OpenDialog(ReferencePool.Acquire<DialogParams>().Fill("退出登录", "是否退出登录", () => chosen = "left", () => chosen = "right"));
            DialogPage dialog = Assert.IsType<DialogPage>(App.Pages[0]);
            Assert.Equal(new[] { "退出登录", "是否退出登录", "取消", "确定" }, new[] { dialog.Model.Title, dialog.Model.Content, dialog.Model.LeftBtn, dialog.Model.RightBtn });
            dialog.Model.Sure();
            Assert.Equal("right", chosen);
            Assert.Null(App.Page<DialogPage>());

            // The six-argument Fill names both buttons itself, and Canel runs the left button's
            // action.
            GameEntry.UI.OpenDialog(ReferencePool.Acquire<DialogParams>().Fill("图片", "请选择", "拍照", () => chosen = "camera", "相册", null));
            dialog = App.Page<DialogPage>();
            Assert.Equal("拍照", dialog.Model.LeftBtn);
            dialog.Model.Canel();
            Assert.Equal("camera", chosen);
        }

        [Fact]
        public void LoadingSpinsAndClosesOnTheFrameAfterCloseLoading()
        {
            App.Launch();
            GameEntry.UI.OpenLoading();
            Assert.IsType<LoadingPage>(App.Pages[0]);
            App.Frames(1);
            // After one second of frames, one child's z rotation is within 10 degrees of 90.
            Assert.Contains(App.Page<LoadingPage>().GetComponentsInChildren<RectTransform>(), spinner => Math.Abs(spinner.localEulerAngles.z - 90) < 10);
            // CloseLoading does not close the page at once; it goes one frame later.
            GameEntry.UI.CloseLoading(this);
            Assert.NotNull(App.Page<LoadingPage>());
            App.Frames(Player.Launcher.FrameSeconds);
            Assert.Null(App.Page<LoadingPage>());
        }

        [Fact]
        public void DownloadKeepsTheFileWhenTheServerAnswersWithAnError()
        {
            App.Launch();
            // A file already sits at the target path, so the test can tell whether the failed
            // download replaced it.
            string file = Path.Combine(Application.persistentDataPath, "download.png");
            File.WriteAllText(file, "kept");
            bool done = false;
            GameEntry.UI.StartCoroutine(Download(() => done = true));
            App.RunUntil(() => done);
            Assert.Equal("kept", File.ReadAllText(file));

            // A local iterator is used so the coroutine can raise the done flag only after the
            // download coroutine has finished.
            System.Collections.IEnumerator Download(Action then)
            {
                yield return DownLoadFileing.DownLoad("http://images.example/none/download.png", file);
                then();
            }
        }
    }
}
