/*
 * Gives each UI form a fixed int id; the values rise in uneven steps with gaps, and some forms
 * take neighbouring numbers, such as 40 to 42.
 */
using System;

namespace StarForce
{
    public enum UIFormId : int
    {
        /// <summary>
        /// Zero is the default for any UIFormId field, so an id that was never set reads as
        /// Undefined.
        /// </summary>
        Undefined = 0,
        StartPage = 10,

        LoginPage = 20,
        RegisterPage = 30,
        ForgetPasswordPage = 40,
        ChangePasswordSuccessPage = 41,
        ImageCodePage=42,

        /// <summary>
        /// Obsolete makes any reference to AgreementPage draw a compiler warning, while the value
        /// 50 stays defined.
        /// </summary>
        [Obsolete]
        AgreementPage = 50,
        MainPage = 60,
        UserCenterPage = 70,
        
        MerchantPage = 80,
        SelectAddMerchantPage = 81,
        /// <summary>
        /// SelectAccountPage is also marked Obsolete, so any use of it draws a warning, while 82
        /// remains a valid value.
        /// </summary>
        [Obsolete]
        SelectAccountPage = 82,
        PersonMerchantAccountPage = 85,
        EnterpriseMerchantAccountPage = 86,
        PersonalAccountPage = 90,
        EnterpriseAccountPage = 95,
        SmallAccountPage = 98,
        AddSettlementAccountPage=100,
        SettlementAccountPage=110,
        SettlementAccountMsgPage=115,
        AccountNoPage=116,
        ChangeCardPage=120,
        
        ActiveAccountPage=125,
        RecordExaminePage=130,
        SplitIncomePage=135,
        
        MerchantHomePage=140,
        MerchantQRCodePage=141,
        OrderListPage=150,
        
        SetManagerPage=160,
        AddManagerPage=165,
        UpgradeLimitPage=170,
        UpgradeLimitExaminePage=175,
        
        CommissionActivitiesPage = 180,
        MessageListPage = 185,
        
        QRCodePage = 190,
        MerchantListPage = 200,
        
        /// <summary>
        /// Here the ids jump to 300 and then advance in steps of ten or one up to 450.
        /// </summary>
        ServiceProviderPage=300,
        OrderRecordPage = 301,
        OpenServiceProviderPage = 310,
        ProviderAPIPage = 320,
        AuthorizedMerchantPage = 330,
        ApplicationPage = 340,
        PaymentCodePage = 350,
        SettingPage = 360,

        AccountOutPage = 370,
        CloudBroadcastPage = 380,
        ExtensionPage = 390,
        BindPage = 391,
        CloudPayPage=392,
        OrderPage = 400,
        ExtensionCashOutPage = 401,
        InNetRecordPage = 410,
        ProfitPage = 420,
        CashOutPage = 430,
        CashOutOrderPage = 440,
        CashOutDetailPage=441,
        OrderMsgPage = 450,
        
        /// <summary>
        /// The last five forms take values from 500 to 900 in steps of 100, above every earlier id.
        /// </summary>
        LoadingPage = 500,
        DialogPage = 600,
        DownPage = 700,
        ShowQRCodePage = 800,
        FristShowPage = 900,
    }
}
