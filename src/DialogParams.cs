/*
 * Carries a dialog's settings as a pooled reference. Fill sets every field except Mask and returns
 * the instance for chaining, and Clear empties all of them so a reused instance brings nothing
 * from its last use.
 */
using GameFramework;

namespace StarForce
{
    /// <summary>
    /// What DialogPage shows: title, message, the two button labels (null gives the defaults) and
    /// the action each button runs.
    /// </summary>
    public class DialogParams : IReference
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string LeftBtn { get; private set; }
        public string RightBtn { get; private set; }
        public GameFrameworkAction OnLeftBtnClickConfirm { get; private set; }
        public GameFrameworkAction OnRightBtnClickConfirm { get; private set; }
        /// <summary>
        /// Fill does not touch Mask, so set it after Fill; Clear puts it back to false.
        /// </summary>
        public bool Mask { get; set; }
        public object UserData { get; private set; }

        public DialogParams Fill(string title, string message, GameFrameworkAction left, GameFrameworkAction right, object userData = null)
        {
            return Fill(title, message, null, left, null, right, userData);
        }

        public DialogParams Fill(string title, string message, string leftBtn, GameFrameworkAction left, string rightBtn, GameFrameworkAction right, object userData = null)
        {
            Title = title;
            Message = message;
            LeftBtn = leftBtn;
            OnLeftBtnClickConfirm = left;
            RightBtn = rightBtn;
            OnRightBtnClickConfirm = right;
            UserData = userData;
            return this;
        }

        public void Clear()
        {
            // Going through Fill resets every other property, user data included.
            Fill(null, null, null, null, null, null);
            Mask = false;
        }
    }
}
