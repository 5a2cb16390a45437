// Stand-in for the UGF UI component (UnityGameFramework.Runtime UIComponent, UIForm, UIFormLogic), written from the app's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    internal sealed class UIGroup
    {
        public string Name;
        public Transform Root;
        public readonly List<UIForm> Forms = new List<UIForm>(); // bottom first
    }

    public sealed class UIComponent : GameFrameworkComponent
    {
        private readonly List<UIGroup> m_Groups = new List<UIGroup>(); // in order of creation
        private readonly Dictionary<string, List<UIForm>> m_Pool = new Dictionary<string, List<UIForm>>();
        private int m_SerialId;

        public int OpenUIForm(string uiFormAssetName, string uiGroupName)
        {
            return OpenUIForm(uiFormAssetName, uiGroupName, 0, false, null);
        }

        public int OpenUIForm(string uiFormAssetName, string uiGroupName, object userData)
        {
            return OpenUIForm(uiFormAssetName, uiGroupName, 0, false, userData);
        }

        public int OpenUIForm(string uiFormAssetName, string uiGroupName, bool pauseCoveredUIForm, object userData)
        {
            return OpenUIForm(uiFormAssetName, uiGroupName, 0, pauseCoveredUIForm, userData);
        }

        public int OpenUIForm(string uiFormAssetName, string uiGroupName, int priority, object userData)
        {
            return OpenUIForm(uiFormAssetName, uiGroupName, priority, false, userData);
        }

        // Opens synchronously; the form goes on top of its group. Priority only ordered loading, so it is unused.
        public int OpenUIForm(string uiFormAssetName, string uiGroupName, int priority, bool pauseCoveredUIForm, object userData)
        {
            int serialId = ++m_SerialId;
            // Groups are made on first use, whereas UGF throws when the named UI group was not
            // added first.
            UIGroup group = GetGroup(uiGroupName ?? string.Empty);
            UIForm form = TakeFromPool(uiFormAssetName);
            bool isNew = form == null;
            if (isNew)
            {
                Type logicType = AssetLoader.FindLogicType(uiFormAssetName, typeof(UIFormLogic));
                if (logicType == null)
                {
                    Debug.LogError("Can not load UI form '" + uiFormAssetName + "': no UIFormLogic class of that name.");
                    return serialId;
                }

                UIFormLogic logic = (UIFormLogic)AssetLoader.Create(logicType.Name, logicType, group.Root);
                form = logic.gameObject.AddComponent<UIForm>();
                form.Logic = logic;
                logic.UIForm = form;
            }
            else
            {
                form.transform.SetParent(group.Root, false);
            }

            form.SerialId = serialId;
            form.UIFormAssetName = uiFormAssetName;
            form.PauseCoveredUIForm = pauseCoveredUIForm;
            form.Group = group;
            // A new form starts covered and paused; the refresh after OnOpen resumes and reveals it.
            form.Covered = form.Paused = true;
            form.gameObject.SetActive(true);
            if (isNew)
            {
                form.Logic.OnInit(userData);
            }

            group.Forms.Add(form);
            form.Logic.Open(userData);
            Refresh(group);
            return serialId;
        }

        public void CloseUIForm(int serialId)
        {
            CloseUIForm(GetUIForm(serialId), null);
        }

        public void CloseUIForm(int serialId, object userData)
        {
            CloseUIForm(GetUIForm(serialId), userData);
        }

        public void CloseUIForm(UIForm uiForm)
        {
            CloseUIForm(uiForm, null);
        }

        // Closing a form that is not open is ignored.
        public void CloseUIForm(UIForm uiForm, object userData)
        {
            // UGF throws for a null form or a serial id it cannot find, rather than ignoring it.
            if (uiForm == null || uiForm.Group == null || !uiForm.Group.Forms.Remove(uiForm))
            {
                return;
            }

            UIGroup group = uiForm.Group;
            uiForm.Group = null;
            try
            {
                // Leaving the stack covers and pauses the form before it closes.
                if (!uiForm.Covered)
                {
                    uiForm.Covered = true;
                    uiForm.Logic.OnCover();
                }

                if (!uiForm.Paused)
                {
                    uiForm.Paused = true;
                    uiForm.Logic.OnPause();
                }

                uiForm.Logic.Close(false, userData);
            }
            finally
            {
                uiForm.gameObject.SetActive(false);
                if (!m_Pool.TryGetValue(uiForm.UIFormAssetName, out List<UIForm> free))
                {
                    m_Pool.Add(uiForm.UIFormAssetName, free = new List<UIForm>());
                }

                free.Add(uiForm);
                EventComponent events = Find<EventComponent>();
                if (events != null)
                {
                    events.Fire(this, CloseUIFormCompleteEventArgs.Create(uiForm.SerialId, uiForm.UIFormAssetName, userData));
                }

                Refresh(group);
            }
        }

        public bool HasUIForm(int serialId)
        {
            return GetUIForm(serialId) != null;
        }

        public bool HasUIForm(string uiFormAssetName)
        {
            return GetUIForm(uiFormAssetName) != null;
        }

        public UIForm GetUIForm(int serialId)
        {
            foreach (UIForm form in GetAllLoadedUIForms())
            {
                if (form.SerialId == serialId)
                {
                    return form;
                }
            }

            return null;
        }

        // The topmost open form of that asset.
        public UIForm GetUIForm(string uiFormAssetName)
        {
            // UGF throws for a null or empty asset name; here the search just finds no form.
            foreach (UIForm form in GetAllLoadedUIForms())
            {
                if (form.UIFormAssetName == uiFormAssetName)
                {
                    return form;
                }
            }

            return null;
        }

        // Open forms, top first: the last-created group first, each group from its top form down.
        public UIForm[] GetAllLoadedUIForms()
        {
            List<UIForm> result = new List<UIForm>();
            for (int i = m_Groups.Count - 1; i >= 0; i--)
            {
                List<UIForm> forms = m_Groups[i].Forms;
                for (int j = forms.Count - 1; j >= 0; j--)
                {
                    if (forms[j] != null)
                    {
                        result.Add(forms[j]);
                    }
                }
            }

            return result.ToArray();
        }

        private void Update()
        {
            // A copy, since forms open and close during updates; a form closed (or reopened) meanwhile is skipped.
            UIForm[] forms = GetAllLoadedUIForms();
            int[] serialIds = Array.ConvertAll(forms, f => f.SerialId);
            for (int i = 0; i < forms.Length; i++)
            {
                UIForm form = forms[i];
                if (form == null || form.Group == null || form.SerialId != serialIds[i])
                {
                    continue;
                }

                // Paused forms are updated too, whereas UGF stops updating a group at its first
                // paused form from the top.
                try
                {
                    form.Logic.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        private UIGroup GetGroup(string name)
        {
            UIGroup group = m_Groups.Find(g => g.Name == name);
            if (group == null)
            {
                GameObject root = new GameObject("UI Group - " + name);
                root.transform.SetParent(transform, false);
                m_Groups.Add(group = new UIGroup { Name = name, Root = root.transform });
            }

            return group;
        }

        private UIForm TakeFromPool(string uiFormAssetName)
        {
            if (uiFormAssetName == null || !m_Pool.TryGetValue(uiFormAssetName, out List<UIForm> free))
            {
                return null;
            }

            free.RemoveAll(f => f == null);
            if (free.Count == 0)
            {
                return null;
            }

            UIForm form = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            return form;
        }

        // Brings each form's cover/pause state in line with the stack: every form below the top is covered,
        // and paused when a form above it pauses covered forms. Restarts after each callback, which may change the stack.
        private static void Refresh(UIGroup group)
        {
            bool changed = true;
            while (changed)
            {
                changed = false;
                List<UIForm> forms = group.Forms;
                bool pause = false;
                for (int i = forms.Count - 1; i >= 0; i--)
                {
                    UIForm form = forms[i];
                    // Depth is set with no depth-change callback, unlike UGF, which tells each
                    // form logic through OnDepthChanged.
                    form.DepthInUIGroup = i;
                    bool cover = i < forms.Count - 1;
                    changed = true;
                    if (cover && !form.Covered)
                    {
                        form.Covered = true;
                        form.Logic.OnCover();
                        break;
                    }

                    if (pause != form.Paused)
                    {
                        form.Paused = pause;
                        if (pause) form.Logic.OnPause(); else form.Logic.OnResume();
                        break;
                    }

                    if (!cover && form.Covered)
                    {
                        form.Covered = false;
                        form.Logic.OnReveal();
                        break;
                    }

                    changed = false;
                    pause |= form.PauseCoveredUIForm;
                }
            }
        }
    }

    public sealed class UIForm : MonoBehaviour
    {
        public int SerialId { get; internal set; }
        public string UIFormAssetName { get; internal set; }
        public UIFormLogic Logic { get; internal set; }
        // Position in its group's stack: 0 at the bottom, the top form has the highest.
        public int DepthInUIGroup { get; internal set; }
        internal UIGroup Group; // the open group, null while closed
        internal bool PauseCoveredUIForm;
        internal bool Covered;
        internal bool Paused;
    }

    public abstract class UIFormLogic : MonoBehaviour
    {
        private bool m_Visible;

        public UIForm UIForm { get; internal set; }
        public bool Available { get; private set; }
        public Transform CachedTransform => transform;

        public string Name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public bool Visible
        {
            get => Available && m_Visible;
            set
            {
                // The value is kept while the logic is unavailable, whereas UGF warns and leaves
                // it unchanged.
                m_Visible = value;
                if (Available)
                {
                    gameObject.SetActive(value);
                }
            }
        }

        internal void Open(object userData)
        {
            // These flags are set before OnOpen whether or not an override calls the base method;
            // in UGF the base OnOpen sets them, and the base OnClose clears them.
            Available = m_Visible = true;
            OnOpen(userData);
        }

        internal void Close(bool isShutdown, object userData)
        {
            Available = m_Visible = false;
            OnClose(isShutdown, userData);
        }

        protected internal virtual void OnInit(object userData) { }
        protected internal virtual void OnOpen(object userData) { }
        protected internal virtual void OnClose(bool isShutdown, object userData) { }
        protected internal virtual void OnUpdate(float elapseSeconds, float realElapseSeconds) { }
        protected internal virtual void OnCover() { }
        protected internal virtual void OnReveal() { }
        /// <summary>
        /// The base pause and resume do nothing here, so a paused form stays visible; in UGF they
        /// hide and show the form.
        /// </summary>
        protected internal virtual void OnPause() { }
        protected internal virtual void OnResume() { }
    }
}
