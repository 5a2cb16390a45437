/*
 * Holds the data-bound state of the income record page and forwards its button actions to the
 * page. Each value lives in a Property<T> field and is exposed twice: as the Property object
 * itself, and as a plain property whose getter and setter go through GetValue and SetValue. The
 * page writes the per-group strings from its promoteIncome reply and copies one group into the
 * Show*, OpenNum and ActiveA2* fields. The ChooseModel methods pick the group, and TimeActive
 * carries the date picker's open state.
 */
using UnityEngine;
using GameFramework.Event;
using UnityGameFramework.Runtime;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StarForce
{
    public class InNetRecordPageModel : UGuiFormModel<InNetRecordPage, InNetRecordPageModel>
    {
						/// <summary>
						/// Hands out the Property object; because the backing field is readonly, it
						/// is the same object for the model's whole life.
						/// </summary>
						public Property<bool> TimeActiveProperty
			{
				get { return _privateTimeActiveProperty; }
			}
			/// <summary>
			/// True while the date picker is open; OpenChooseDate sets it, and CloseChooseDate, the
			/// page's ChooseDate and the page's OnOpen clear it.
			/// </summary>
			public bool TimeActive
			{
				get { return _privateTimeActiveProperty.GetValue(); }
				set { _privateTimeActiveProperty.SetValue(value); }
			}
			private readonly Property<bool> _privateTimeActiveProperty = new Property<bool>();
			/// <summary>
			/// Xft count text with 个 appended, filled from the reply and shown as OpenNum when
			/// group 1 is selected.
			/// </summary>
			public Property<string> selectXftNum2Property
			{
				get { return _privateselectXftNum2Property; }
			}
			public string selectXftNum2
			{
				get { return _privateselectXftNum2Property.GetValue(); }
				set { _privateselectXftNum2Property.SetValue(value); }
			}
			private readonly Property<string> _privateselectXftNum2Property = new Property<string>();
			/// <summary>
			/// Company income text, the reply's integer divided by 100 with 元 appended, so 300
			/// becomes "3元"; shown as ShowGetMoney for group 2.
			/// </summary>
			public Property<string> selectCompanyIncomeProperty
			{
				get { return _privateselectCompanyIncomeProperty; }
			}
			public string selectCompanyIncome
			{
				get { return _privateselectCompanyIncomeProperty.GetValue(); }
				set { _privateselectCompanyIncomeProperty.SetValue(value); }
			}
			private readonly Property<string> _privateselectCompanyIncomeProperty = new Property<string>();
			/// <summary>
			/// Xft count text with 个 appended, shown as ActiveA2Wechat for group 1.
			/// </summary>
			public Property<string> xftWxNumProperty
			{
				get { return _privatexftWxNumProperty; }
			}
			public string xftWxNum
			{
				get { return _privatexftWxNumProperty.GetValue(); }
				set { _privatexftWxNumProperty.SetValue(value); }
			}
			private readonly Property<string> _privatexftWxNumProperty = new Property<string>();
			/// <summary>
			/// Company count text, shown as ActiveA2Wechat for group 2.
			/// </summary>
			public Property<string> companyWxNumProperty
			{
				get { return _privatecompanyWxNumProperty; }
			}
			public string companyWxNum
			{
				get { return _privatecompanyWxNumProperty.GetValue(); }
				set { _privatecompanyWxNumProperty.SetValue(value); }
			}
			private readonly Property<string> _privatecompanyWxNumProperty = new Property<string>();
			/// <summary>
			/// Xft count text, shown as ActiveA2Alipay for group 1.
			/// </summary>
			public Property<string> xftZfbNumProperty
			{
				get { return _privatexftZfbNumProperty; }
			}
			public string xftZfbNum
			{
				get { return _privatexftZfbNumProperty.GetValue(); }
				set { _privatexftZfbNumProperty.SetValue(value); }
			}
			private readonly Property<string> _privatexftZfbNumProperty = new Property<string>();
			/// <summary>
			/// Xft income text, the reply value divided by 100 with 元 appended; shown as
			/// ShowGetMoney for group 1.
			/// </summary>
			public Property<string> selectXftIncomeProperty
			{
				get { return _privateselectXftIncomeProperty; }
			}
			public string selectXftIncome
			{
				get { return _privateselectXftIncomeProperty.GetValue(); }
				set { _privateselectXftIncomeProperty.SetValue(value); }
			}
			private readonly Property<string> _privateselectXftIncomeProperty = new Property<string>();
			/// <summary>
			/// Company count text, shown as ActiveA2Alipay for group 2.
			/// </summary>
			public Property<string> companyZfbNumProperty
			{
				get { return _privatecompanyZfbNumProperty; }
			}
			public string companyZfbNum
			{
				get { return _privatecompanyZfbNumProperty.GetValue(); }
				set { _privatecompanyZfbNumProperty.SetValue(value); }
			}
			private readonly Property<string> _privatecompanyZfbNumProperty = new Property<string>();
			/// <summary>
			/// Company count text, shown as OpenNum for group 2.
			/// </summary>
			public Property<string> selectCompanyNum2Property
			{
				get { return _privateselectCompanyNum2Property; }
			}
			public string selectCompanyNum2
			{
				get { return _privateselectCompanyNum2Property.GetValue(); }
				set { _privateselectCompanyNum2Property.SetValue(value); }
			}
			private readonly Property<string> _privateselectCompanyNum2Property = new Property<string>();
			/// <summary>
			/// Month label: written as year-month without zero padding on open, and as the yyyy-MM
			/// prefix of the picked date after ChooseDate.
			/// </summary>
			public Property<string> TimeProperty
			{
				get { return _privateTimeProperty; }
			}
			public string Time
			{
				get { return _privateTimeProperty.GetValue(); }
				set { _privateTimeProperty.SetValue(value); }
			}
			private readonly Property<string> _privateTimeProperty = new Property<string>();
			/// <summary>
			/// Selected group, where 0 is Xw, 1 Xft and 2 Company; set to 1 on open and after each
			/// successful reply, and by the ChooseModel methods.
			/// </summary>
			public Property<int> ModeltypeProperty
			{
				get { return _privateModeltypeProperty; }
			}
			public int Modeltype
			{
				get { return _privateModeltypeProperty.GetValue(); }
				set { _privateModeltypeProperty.SetValue(value); }
			}
			private readonly Property<int> _privateModeltypeProperty = new Property<int>();
			/// <summary>
			/// Displayed per-item price, copied from the selected group's PriceWx field; "0元/个"
			/// until the first copy.
			/// </summary>
			public Property<string> ShowAwardA1WechatProperty
			{
				get { return _privateShowAwardA1WechatProperty; }
			}
			public string ShowAwardA1Wechat
			{
				get { return _privateShowAwardA1WechatProperty.GetValue(); }
				set { _privateShowAwardA1WechatProperty.SetValue(value); }
			}
			private readonly Property<string> _privateShowAwardA1WechatProperty = new Property<string>();
			/// <summary>
			/// Displayed per-item price, copied from the selected group's PriceZfb field; "0元/个"
			/// until the first copy.
			/// </summary>
			public Property<string> ShowAwardA1AlipayProperty
			{
				get { return _privateShowAwardA1AlipayProperty; }
			}
			public string ShowAwardA1Alipay
			{
				get { return _privateShowAwardA1AlipayProperty.GetValue(); }
				set { _privateShowAwardA1AlipayProperty.SetValue(value); }
			}
			private readonly Property<string> _privateShowAwardA1AlipayProperty = new Property<string>();
			/// <summary>
			/// Displayed count, copied from the selected group's Num2 field; "0个" on open.
			/// </summary>
			public Property<string> OpenNumProperty
			{
				get { return _privateOpenNumProperty; }
			}
			public string OpenNum
			{
				get { return _privateOpenNumProperty.GetValue(); }
				set { _privateOpenNumProperty.SetValue(value); }
			}
			private readonly Property<string> _privateOpenNumProperty = new Property<string>();
			/// <summary>
			/// Displayed count, copied from the selected group's WxNum field.
			/// </summary>
			public Property<string> ActiveA2WechatProperty
			{
				get { return _privateActiveA2WechatProperty; }
			}
			public string ActiveA2Wechat
			{
				get { return _privateActiveA2WechatProperty.GetValue(); }
				set { _privateActiveA2WechatProperty.SetValue(value); }
			}
			private readonly Property<string> _privateActiveA2WechatProperty = new Property<string>();
			/// <summary>
			/// Displayed count, copied from the selected group's ZfbNum field.
			/// </summary>
			public Property<string> ActiveA2AlipayProperty
			{
				get { return _privateActiveA2AlipayProperty; }
			}
			public string ActiveA2Alipay
			{
				get { return _privateActiveA2AlipayProperty.GetValue(); }
				set { _privateActiveA2AlipayProperty.SetValue(value); }
			}
			private readonly Property<string> _privateActiveA2AlipayProperty = new Property<string>();
			/// <summary>
			/// Displayed income, copied from the selected group's Income field; "0元" on open.
			/// </summary>
			public Property<string> ShowGetMoneyProperty
			{
				get { return _privateShowGetMoneyProperty; }
			}
			public string ShowGetMoney
			{
				get { return _privateShowGetMoneyProperty.GetValue(); }
				set { _privateShowGetMoneyProperty.SetValue(value); }
			}
			private readonly Property<string> _privateShowGetMoneyProperty = new Property<string>();
			/// <summary>
			/// Xft per-item price text, the integer divided by 100 with 元/个 appended, so 250
			/// becomes "2.5元/个"; shown for group 1.
			/// </summary>
			public Property<string> selectXftPriceWxProperty
			{
				get { return _privateselectXftPriceWxProperty; }
			}
			public string selectXftPriceWx
			{
				get { return _privateselectXftPriceWxProperty.GetValue(); }
				set { _privateselectXftPriceWxProperty.SetValue(value); }
			}
			private readonly Property<string> _privateselectXftPriceWxProperty = new Property<string>();
			/// <summary>
			/// Xft per-item price text in the same format; shown as ShowAwardA1Alipay for group 1.
			/// </summary>
			public Property<string> selectXftPriceZfbProperty
			{
				get { return _privateselectXftPriceZfbProperty; }
			}
			public string selectXftPriceZfb
			{
				get { return _privateselectXftPriceZfbProperty.GetValue(); }
				set { _privateselectXftPriceZfbProperty.SetValue(value); }
			}
			private readonly Property<string> _privateselectXftPriceZfbProperty = new Property<string>();
			/// <summary>
			/// Company per-item price text, shown as ShowAwardA1Alipay for group 2.
			/// </summary>
			public Property<string> selectCompanyPriceZfbProperty
			{
				get { return _privateselectCompanyPriceZfbProperty; }
			}
			public string selectCompanyPriceZfb
			{
				get { return _privateselectCompanyPriceZfbProperty.GetValue(); }
				set { _privateselectCompanyPriceZfbProperty.SetValue(value); }
			}
			private readonly Property<string> _privateselectCompanyPriceZfbProperty = new Property<string>();
			/// <summary>
			/// Company per-item price text, shown as ShowAwardA1Wechat for group 2.
			/// </summary>
			public Property<string> selectCompanyPriceWxProperty
			{
				get { return _privateselectCompanyPriceWxProperty; }
			}
			public string selectCompanyPriceWx
			{
				get { return _privateselectCompanyPriceWxProperty.GetValue(); }
				set { _privateselectCompanyPriceWxProperty.SetValue(value); }
			}
			private readonly Property<string> _privateselectCompanyPriceWxProperty = new Property<string>();
			/// <summary>
			/// Xw income text, the reply value divided by 100 with 元 appended; shown as
			/// ShowGetMoney for group 0.
			/// </summary>
			public Property<string> selectXwIncomeProperty
			{
				get { return _privateselectXwIncomeProperty; }
			}
			public string selectXwIncome
			{
				get { return _privateselectXwIncomeProperty.GetValue(); }
				set { _privateselectXwIncomeProperty.SetValue(value); }
			}
			private readonly Property<string> _privateselectXwIncomeProperty = new Property<string>();
			/// <summary>
			/// Xw per-item price text, shown as ShowAwardA1Alipay for group 0.
			/// </summary>
			public Property<string> selectXwPriceZfbProperty
			{
				get { return _privateselectXwPriceZfbProperty; }
			}
			public string selectXwPriceZfb
			{
				get { return _privateselectXwPriceZfbProperty.GetValue(); }
				set { _privateselectXwPriceZfbProperty.SetValue(value); }
			}
			private readonly Property<string> _privateselectXwPriceZfbProperty = new Property<string>();
			/// <summary>
			/// Xw per-item price text, shown as ShowAwardA1Wechat for group 0.
			/// </summary>
			public Property<string> selectXwPriceWxProperty
			{
				get { return _privateselectXwPriceWxProperty; }
			}
			public string selectXwPriceWx
			{
				get { return _privateselectXwPriceWxProperty.GetValue(); }
				set { _privateselectXwPriceWxProperty.SetValue(value); }
			}
			private readonly Property<string> _privateselectXwPriceWxProperty = new Property<string>();
			/// <summary>
			/// Xw count text built with a {0}个 format string; shown as ActiveA2Alipay for group 0.
			/// </summary>
			public Property<string> xwZfbNumProperty
			{
				get { return _privatexwZfbNumProperty; }
			}
			public string xwZfbNum
			{
				get { return _privatexwZfbNumProperty.GetValue(); }
				set { _privatexwZfbNumProperty.SetValue(value); }
			}
			private readonly Property<string> _privatexwZfbNumProperty = new Property<string>();
			/// <summary>
			/// Xw count text, shown as ActiveA2Wechat for group 0.
			/// </summary>
			public Property<string> xwWxNumProperty
			{
				get { return _privatexwWxNumProperty; }
			}
			public string xwWxNum
			{
				get { return _privatexwWxNumProperty.GetValue(); }
				set { _privatexwWxNumProperty.SetValue(value); }
			}
			private readonly Property<string> _privatexwWxNumProperty = new Property<string>();
			/// <summary>
			/// Xw count text, shown as OpenNum for group 0.
			/// </summary>
			public Property<string> selectXwNum2Property
			{
				get { return _privateselectXwNum2Property; }
			}
			public string selectXwNum2
			{
				get { return _privateselectXwNum2Property.GetValue(); }
				set { _privateselectXwNum2Property.SetValue(value); }
			}
			private readonly Property<string> _privateselectXwNum2Property = new Property<string>();
			public Property<string> selectXwXftNumProperty
			{
				get { return _privateselectXwXftNumProperty; }
			}
			public string selectXwXftNum
			{
				get { return _privateselectXwXftNumProperty.GetValue(); }
				set { _privateselectXwXftNumProperty.SetValue(value); }
			}

			private readonly Property<string> _privateselectXwXftNumProperty = new Property<string>();


		/// <summary>
		/// Each ChooseModel method sets Modeltype before calling ShowTypeMsg with the same number,
		/// so the selected group and the shown figures stay matched.
		/// </summary>
		public void ChooseModelSmall()
		{
			Modeltype = 0;
			Page.ShowTypeMsg(0);
		}

		/// <summary>
		/// Selects the Xft group, the same one the page picks after each data reply.
		/// </summary>
		public void ChooseModelPresent()
		{
			Modeltype = 1;
			Page.ShowTypeMsg(1);
		}

		public void ChooseModelCompany()
		{
			Modeltype = 2;
			Page.ShowTypeMsg(2);
		}

		/// <summary>
		/// Only shows the picker; no request is made until ChooseDate.
		/// </summary>
		public void OpenChooseDate()
		{
			TimeActive = true;

		}

		public void CloseChooseDate()
		{
			TimeActive = false;
		}

		/// <summary>
		/// Delegates to the page, which reads the picker's selected time, hides the picker and
		/// requests the data again.
		/// </summary>
		public void ChooseDate()
		{
			Page.ChooseDate();
        }
		
    }
}
