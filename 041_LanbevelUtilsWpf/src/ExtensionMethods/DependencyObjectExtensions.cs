/*
 * Walks WPF visual and logical trees to find descendants by type and optional name, or the nearest
 * ancestor of a type, strips bindings from a subtree, and checks or pushes the binding expressions
 * of listed properties. The searches are recursive and depth-first, and the ancestor walks return
 * null once they run past the top of the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Lanbevel.Utils.ExtensionMethods;
using DevExpress.Xpf.Core.Native;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.Wpf.ExtensionMethods
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Used only to log, at debug level, bindings that Detach could not clear.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(DependencyObjectExtensions));

        public static void Detach(this DependencyObject target, bool clearBindings = true, bool clearCommandBindings = true, bool clearInputBindings = true)
        {
            // With all three flags off there is nothing to clear, so the tree is not walked.
            if (!(clearBindings || clearCommandBindings || clearInputBindings)) return;
            var vte = new VisualTreeEnumerator(target);
            while (vte.MoveNext())
            {
                if (clearBindings)
                {
                    // A failure on one element is logged and the walk carries on, so the remaining
                    // elements are still detached.
                    try
                    {
                        BindingOperations.ClearAllBindings(vte.Current);
                    }
                    catch (Exception exception)
                    {
                        Logger.DebugExt("Unable to detach target", exception);
                    }
                }
                // Command and input bindings belong to UIElement, so they are cleared only on
                // entries of that type, each according to its own flag.
                vte.Current.DoAs<DependencyObject, UIElement>(ctrl =>
                    {
                        if (clearCommandBindings) ctrl.CommandBindings.Clear();
                        if (clearInputBindings) ctrl.InputBindings.Clear();
                    });
            }
        }

        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) yield break;
            // The walk is lazy and pre-order: a matching child is yielded before its own
            // descendants, and children that do not match are still searched, so nested matches
            // all come out. A null start yields nothing.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child != null && child is T)
                    yield return (T)child;
                foreach (var childOfChild in child.FindVisualChildren<T>())
                    yield return childOfChild;
            }
        }

        public static bool HasBindingErrors(this DependencyObject elem, params DependencyProperty[] properties)
        {
            // Properties without a binding are skipped, so an empty list gives false.
            return properties.Select(prop => BindingOperations.GetBindingExpressionBase(elem, prop)).Any(be => be != null && be.HasError);
        }

        public static T TryFindChild<T>(this DependencyObject current, string name = null) where T : DependencyObject
        {
            if (null != current)
            {
                // Returns the first hit in depth-first order. Without a name, the first T found
                // wins. With a name, a T whose Name differs (ordinal, case-sensitive) is searched
                // below before its next sibling, so TextBox "b" inside TextBox "a" is found. A T
                // that is not a FrameworkElement never matches a name.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                {
                    DependencyObject targetElement = VisualTreeHelper.GetChild(current, i);
                    T foundTarget = targetElement as T;
                    if (foundTarget == null)
                    {
                        foundTarget = targetElement.TryFindChild<T>(name);
                        if (foundTarget != null)
                        {
                            return foundTarget;
                        }
                    }
                    else if (!string.IsNullOrEmpty(name))
                    {
                        var frameworkElement = foundTarget as FrameworkElement;
                        if (frameworkElement != null && name.Equals(frameworkElement.Name, StringComparison.Ordinal))
                        {
                            return foundTarget;
                        }
                        foundTarget = targetElement.TryFindChild<T>(name);
                        if (foundTarget != null)
                        {
                            return foundTarget;
                        }
                    }
                    else
                    {
                        return foundTarget;
                    }
                }
            }
            return null;
        }

        public static T TryFindLogicalParent<T>(this DependencyObject current) where T : DependencyObject
        {
            DependencyObject parentObject = LogicalTreeHelper.GetParent(current);
            if (parentObject == null) return null;
            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            // When the parent is not a T, the walk climbs one more level, so the result is the
            // nearest logical ancestor of type T, or null.
            if (parent == null)
                parent = parentObject.TryFindLogicalParent<T>();
            return parent;
        }

        public static T TryFindParent<T>(this DependencyObject current) where T : DependencyObject
        {
            // This walk mostly follows the visual tree, and GetParentObject covers content
            // elements.
            DependencyObject parentObject = GetParentObject(current);
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent == null)
                parent = parentObject.TryFindParent<T>();
            return parent;
        }

        public static void UpdateBindingSource(this DependencyObject elem, params DependencyProperty[] properties)
        {
            // Pushes the current target value back to the source for each bound property and
            // ignores properties without a binding.
            properties
                .Select(prop => BindingOperations.GetBindingExpressionBase(elem, prop))
                .Where(be => be != null)
                .ForEach(be => be.UpdateSource());
        }

        public static void UpdateBindingTarget(this DependencyObject elem, params DependencyProperty[] properties)
        {
            // Works in the opposite direction: rereads each source into its target, again ignoring
            // properties without a binding.
            properties
                .Select(prop => BindingOperations.GetBindingExpressionBase(elem, prop))
                .Where(be => be != null)
                .ForEach(be => be.UpdateTarget());
        }

        private static DependencyObject GetParentObject(DependencyObject current)
        {
            if (current == null) return null;
            switch (current)
            {
                // Content elements such as text runs are not visuals, so their parent comes from
                // the content parent first and, failing that, from the logical parent.
                case ContentElement contentElement:
                {
                    var parent = ContentOperations.GetParent(contentElement);
                    if (parent != null) return parent;
                    var fce = contentElement as FrameworkContentElement;
                    return fce?.Parent;
                }
                default:
                    return VisualTreeHelper.GetParent(current);
            }
        }
    }
}
