/*
 * Waits the given seconds of scaled game time in a coroutine, then has the phone show the title
 * and message; disabling or destroying the object stops the wait.
 */
using System.Collections;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// Local notifications: the phone shows one after a delay.
    /// </summary>
    public class NotificationTest : GameFrameworkComponent
    {
        public void MessagePush(string title, string message, int delaySeconds)
        {
            StartCoroutine(Push(title, message, delaySeconds));
        }

        private IEnumerator Push(string title, string message, int delaySeconds)
        {
            yield return new WaitForSeconds(delaySeconds);
            Phone.Notify(title, message);
        }
    }
}
