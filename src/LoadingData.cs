using GameFramework;
namespace StarForce
{
	/// <summary>
	/// Only one LoadingData is current at a time, reachable through Now.
	/// </summary>
	public class LoadingData
	{
		/// <summary>
		/// 当前加载中数据
		/// </summary>
		static LoadingData m_Now = null;
		/// <summary>
		/// 当前加载中数据
		/// </summary>
		public static LoadingData Now
		{
			get { return m_Now; }
			set { m_Now = value; }
		}

		/// <summary>
		/// 创建加载中数据
		/// </summary>
		static public LoadingData Default()
		{
			// Replaces the current instance. One already handed to a LoadingPage stays with that
			// page but is no longer reachable through Now.
			m_Now = new LoadingData();
			m_Now.IsCloseLoading = false;
			return m_Now;
		}

		/// <summary>
		/// 是否关闭加载
		/// </summary>
		bool m_IsCloseLoading;
		/// <summary>
		/// 是否关闭加载
		/// </summary>
		public bool IsCloseLoading
		{
			// Setting this to true makes the LoadingPage holding this instance close on its next
			// update.
			get { return m_IsCloseLoading; }
			set { m_IsCloseLoading = value; }
		}
    }
}
