/*
 * Shows the details of one payment record passed in as a GetLiRecordItem. It copies the record's
 * amounts, fee rate, payment product, state, time and order number into the model as display text.
 * Nothing is requested from the server; the page only maps fields.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class OrderMsgPage : UGuiFormPage<OrderMsgPage, OrderMsgPageModel>
    {
        GetLiRecordItem m_GetLiRecordItem;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // userData must not be null, because GetType is called on it. An argument of any other
            // exact type, including a subclass, leaves the model as it was.
            if (userData.GetType() == typeof(GetLiRecordItem))
            {
                m_GetLiRecordItem = (GetLiRecordItem)userData;
                // The rate is shown per mille, so a rate of 6 becomes "6‰". TitleMoney is
                // RealMoney passed through the same formatter.
                Model.rate = GameFramework.Utility.Text.Format( "{0}‰",m_GetLiRecordItem.rate);
                Model.TitleMoney = GameFramework.Utility.Text.Format("{0}",m_GetLiRecordItem.RealMoney);
                Model.Amount = m_GetLiRecordItem.TotalMoney;
                Model.Fees = m_GetLiRecordItem.FormalitiesMoney;
                Model.RealMoney = m_GetLiRecordItem.RealMoney;
                // Only the two scan-code products get a label; for any other product, PayStyle
                // keeps the text it held before.
                if (m_GetLiRecordItem.product == "WECHAT_DYNAMIC_SCAN_CODE")
                {
                    Model.PayStyle = "微信扫码支付";
                }
                else if (m_GetLiRecordItem.product == "ALIPAY_DYNAMIC_SCAN_CODE")
                {
                    Model.PayStyle = "支付宝扫码支付";
                }

                // Codes 2, 7 and 8 and unknown codes have no text, so NowState is blanked first
                // rather than keep the previous record's.
                Model.NowState = string.Empty;
                switch (m_GetLiRecordItem.StateId)
                {
                    case 0:
                        Model.NowState = "支付成功";
                        break;
                    case 1:
                        Model.NowState = "支付失败";
                        break;
                    case 2:
                        break;
                    case 3: 
                        Model.NowState = "部分退款";
                        break;
                    case 4:
                        Model.NowState = "全部退款";
                        break;
                    case 5:
                        Model.NowState = "退款中";
                        break;
                    case 6:
                        Model.NowState = "已撤销";
                        break;
                    case 7:
                        break;
                    case 8:
                        break;
                    case 9:
                        Model.NowState = "待支付";
                        break;
                    case 98:
                        Model.NowState = "已关闭";
                        break;
                    case 99:
                        Model.NowState = "支付超时";
                        break;
                    default:
                        break;
                }

                Model.GetDate = m_GetLiRecordItem.Time;
                Model.OutradeNo = m_GetLiRecordItem.outTradeNo;
            }
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
        }
    }
}
