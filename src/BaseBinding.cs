/*
 * Ties UI widgets to data: each binding finds the nearest ModelView up its hierarchy, looks up the
 * property named by its path on that view's context, subscribes to its changes and pushes each
 * value to the widget through ApplyValue. The subclasses turn the raw object into text, a number,
 * a vector or a flag, while ActionBinding binds a method of the context instead. Binding happens
 * on Start unless ModelView.SetContext has already done it, and every rebind unbinds first.
 */
using System;
using System.Reflection;
using GameFramework.Resource;
using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// Binds a widget to the property named Path of the nearest ModelView's context above it.
    /// </summary>
    public abstract class BaseBinding : MonoBehaviour, IBaseBinding
    {
        /// <summary>
        /// Set in the inspector, without the Property suffix that Context.GetProperty adds.
        /// </summary>
        [SerializeField]
        private string m_Path;

        private IProperty m_Property;

        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        public bool PropertyFound
        {
            get { return m_Property != null; }
        }

        protected IProperty Property
        {
            get { return m_Property; }
        }

        protected Context Context
        {
            get
            {
                // The search starts at this object itself, so a ModelView on the same object wins
                // over one on a parent.
                for (Transform t = transform; t != null; t = t.parent)
                {
                    ModelView modelView = t.GetComponent<ModelView>();
                    if (modelView != null)
                    {
                        return modelView.Context;
                    }
                }
                return null;
            }
        }

        protected virtual void Awake()
        {
            OnEditorValue();
        }

        private void Start()
        {
            // SetContext may already have bound this binding before Start. ActionBinding never
            // sets the property, so it always rebinds here.
            if (m_Property == null)
            {
                OnContextChange();
            }
        }

        public void OnContextChange()
        {
            // Unbinding first keeps the handler from being added twice and detaches it from the
            // previous context's property.
            Unbind();
            Bind();
        }

        protected virtual bool Bind()
        {
            Context context = Context;
            m_Property = context == null || string.IsNullOrEmpty(m_Path) ? null : context.GetProperty(m_Path);
            if (m_Property == null)
            {
                return false;
            }
            m_Property.OnValueChange += OnPropertyChange;
            // The current value is pushed at once, so the widget shows it without waiting for a
            // change.
            OnPropertyChange();
            return true;
        }

        protected virtual void Unbind()
        {
            if (m_Property != null)
            {
                m_Property.OnValueChange -= OnPropertyChange;
                m_Property = null;
            }
        }

        private void OnPropertyChange()
        {
            ApplyValue(m_Property.Value);
        }

        protected abstract void ApplyValue(object value);

        protected virtual void OnEditorValue()
        {
        }
    }

    public abstract class TextBinding : BaseBinding
    {
        protected override void ApplyValue(object value)
        {
            // A null value shows as empty text.
            ApplyNewValue(value == null ? string.Empty : value.ToString());
        }

        protected abstract void ApplyNewValue(string newValue);
    }

    public abstract class NumericBinding : BaseBinding
    {
        protected override void ApplyValue(object value)
        {
            ApplyNewValue(Convert.ToDouble(value));
        }

        protected abstract void ApplyNewValue(double newValue);
    }

    public abstract class VectorBinding : BaseBinding
    {
        protected override void ApplyValue(object value)
        {
            // Anything that is not a Vector3, null included, gives Vector3.zero.
            ApplyNewValue(value is Vector3 vector ? vector : Vector3.zero);
        }

        protected abstract void ApplyNewValue(Vector3 newValue);
    }

    public abstract class BooleanBinding : BaseBinding
    {
        protected override void ApplyValue(object value)
        {
            // Only a boxed true gives true; null or any other type gives false.
            ApplyNewValue(value is bool b && b);
        }

        protected abstract void ApplyNewValue(bool newValue);

        /// <summary>
        /// Writes what the user set on the widget back into the bound property.
        /// </summary>
        protected void ApplyInputValue(bool value)
        {
            // Does nothing until a property is bound.
            if (Property != null)
            {
                Property.Value = value;
            }
        }
    }

    public abstract class TextLoadAssetBinding : TextBinding
    {
        private LoadAssetCallbacks m_LoadAssetCallbacks;

        protected LoadAssetCallbacks LoadAssetCallbacks
        {
            // Created on first use and then reused, so every load shares one callback object.
            get { return m_LoadAssetCallbacks ?? (m_LoadAssetCallbacks = new LoadAssetCallbacks(OnLoadAssetSuccess)); }
        }

        protected virtual void OnLoadAssetSuccess(string assetName, object asset, float duration, object userData)
        {
        }
    }

    /// <summary>
    /// Binds to a public parameterless method of the context, named Path.
    /// </summary>
    public abstract class ActionBinding : BaseBinding
    {
        protected Action m_Action;

        protected override bool Bind()
        {
            Context context = Context;
            // Looks for a public instance method named by Path that takes no parameters; overloads
            // with parameters are ignored.
            MethodInfo method = context == null || string.IsNullOrEmpty(Path) ? null : context.GetType().GetMethod(Path, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            m_Action = method == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), context, method);
            return m_Action != null;
        }

        protected override void Unbind()
        {
            m_Action = null;
        }

        /// <summary>
        /// An action has no value to show.
        /// </summary>
        protected override void ApplyValue(object value)
        {
        }
    }
}
