/*
 * Caches the framework's and the app's components from this game object into static properties in
 * Awake, creates new user data and loads the entity table from DataTables/Entity.txt beside the
 * app. Start then opens the start page. Unity runs Start after every Awake, so the static
 * properties are assigned before any page opens.
 */
using System;
using System.IO;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// The launch scene's entry object: it holds the framework's and the app's components, which
    /// the code reaches through these static properties, and opens the splash page.
    /// </summary>
    public class GameEntry : MonoBehaviour
    {
        public static EventComponent Event { get; private set; }
        public static UIComponent UI { get; private set; }
        public static WebRequestComponent WebRequest { get; private set; }
        public static SettingComponent Setting { get; private set; }
        public static EntityComponent Entity { get; private set; }
        public static DataTableComponent DataTable { get; private set; }
        public static ResourceComponent Resource { get; private set; }
        public static LocalizationComponent Localization { get; private set; }
        public static ImageComponent Image { get; private set; }
        public static AliOssUpLoad AliOssUp { get; private set; }
        public static BadWordComponent BadWord { get; private set; }
        public static DocComponent Doc { get; private set; }
        public static SweepQrCodeComponent SweepQrCodeComponent { get; private set; }
        public static NotificationTest NotificationTest { get; private set; }
        public static UserInfoData UserInfoData { get; private set; }

        private void Awake()
        {
            // GetComponent looks only on this game object; a component missing from it leaves its
            // property null.
            Event = GetComponent<EventComponent>();
            UI = GetComponent<UIComponent>();
            WebRequest = GetComponent<WebRequestComponent>();
            Setting = GetComponent<SettingComponent>();
            Entity = GetComponent<EntityComponent>();
            DataTable = GetComponent<DataTableComponent>();
            Resource = GetComponent<ResourceComponent>();
            Localization = GetComponent<LocalizationComponent>();
            Image = GetComponent<ImageComponent>();
            AliOssUp = GetComponent<AliOssUpLoad>();
            BadWord = GetComponent<BadWordComponent>();
            Doc = GetComponent<DocComponent>();
            SweepQrCodeComponent = GetComponent<SweepQrCodeComponent>();
            NotificationTest = GetComponent<NotificationTest>();
            // Each Awake replaces the user data with a new instance.
            UserInfoData = new UserInfoData();
            // Needs DataTable assigned above; each line of the file becomes a DREntity row.
            DataTable.CreateDataTable<DREntity>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "DataTables", "Entity.txt")));
        }

        private void Start()
        {
            UI.OpenUIForm(UIFormId.StartPage);
        }
    }
}
