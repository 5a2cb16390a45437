/*
 * Keeps the main page's selected tab as an int and switches it from three button actions.
 */
using UnityEngine;
using GameFramework.Event;
using UnityGameFramework.Runtime;
using GameFramework;

namespace StarForce
{
	public class MainPageModel : UGuiFormModel<MainPage, MainPageModel>
	{
		public Property<int> TypeProperty
		{
			get { return _privateTypeProperty; }
		}
		public int Type
		{
			get { return _privateTypeProperty.GetValue(); }
			set { _privateTypeProperty.SetValue(value); }
		}
		private readonly Property<int> _privateTypeProperty = new Property<int>();
		/// <summary>
		/// Stores the MainPage.Type value as its int, so Type is compared against those casts.
		/// </summary>
		public void Merchant()
		{
			Type = (int)MainPage.Type.MerchantPage;
		}
		public void ServiceProvider()
		{
			Type = (int)MainPage.Type.ServiceProviderPage;
		}

		public void UserHome()
		{
			Type = (int)MainPage.Type.UserCenterPage;
		}
	}
}
