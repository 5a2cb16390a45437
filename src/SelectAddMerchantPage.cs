/*
 * Lets the user choose which kind of merchant account to add and opens the matching next form. The
 * model's Personal, Enterprise and Small buttons set Type to 1, 2 or 3. Determine opens the
 * small-account form for 3 and otherwise passes Type as an int to SelectAccountPage. The page
 * resets Type to 3 on each opening and closes itself when a MerchantSignin request succeeds.
 */
using Newtonsoft.Json.Linq;
using GameFramework;
using GameFramework.Event;
using GameFramework.Localization;
using GameFramework.ObjectPool;
using Newtonsoft.Json;
using UnityGameFramework.Runtime;
namespace StarForce
{
	public class SelectAddMerchantPageModel : UGuiFormModel<SelectAddMerchantPage, SelectAddMerchantPageModel>
	{
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty
        {
            get
            {
                return _privateTypeProperty;
            }
        }

        public int Type
        {
            get
            {
                return _privateTypeProperty.GetValue();
            }
            set
            {
                _privateTypeProperty.SetValue(value);
            }
        }

        public void Personal()
        {
            Type = 1;
        }
        public void Enterprise()
        {
            Type = 2;
        }

        public void Small()
        {
            Type = 3;
        }

        /// <summary>
        /// Type 3 opens the small-account form with no argument. Any other value, 1 or 2 when set
        /// by the buttons, becomes the merchant type that SelectAccountPage requests its list for.
        /// This page stays open either way.
        /// </summary>
        public void Determine()
        {
            if(Type == 3)
            {
                GameEntry.UI.OpenUIForm(UIFormId.SmallAccountPage);
                return;
            }
            GameEntry.UI.OpenUIForm(UIFormId.SelectAccountPage, Type);

        }

        
    }
	public class SelectAddMerchantPage : UGuiFormPage<SelectAddMerchantPage, SelectAddMerchantPageModel>
	{

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Small account is the preselected choice, so pressing Determine without choosing
            // opens the small-account form.
            Model.Type = 3;
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }



        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            // SelectAccountPage also closes on a successful MerchantSignin reply, so while both
            // pages are open, one reply closes both.
            if (ne.UserData.ToString() == "MerchantSignin")
            {
                byte[] _Json = ne.GetWebResponseBytes();
                var ResultJson = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(_Json));
                if((int)ResultJson["code"] == Constant.request_success)
                {
                    Close();
                }
            }
        
        }
    }
}
