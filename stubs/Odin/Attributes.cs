// Stand-in for Odin Inspector's attributes (Sirenix.OdinInspector): they only arrange the editor's
// inspector, so here they are plain attributes that keep their arguments and do nothing.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Only Medium is defined here, unlike Odin, which also has Small, Large and Gigantic sizes.
    /// </summary>
    public enum ButtonSizes { Medium }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public string GroupID;
        public bool ShowLabel;
        public bool CenterLabel;
        public float Order;

        public BoxGroupAttribute(string group = "_DefaultBoxGroup", bool showLabel = true, bool centerLabel = false, float order = 0)
        {
            GroupID = group;
            ShowLabel = showLabel;
            CenterLabel = centerLabel;
            Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public string GroupID;
        public float Width;
        public float MaxWidth;
        public float MarginLeft;
        public float MarginRight;
        public float Order;

        public HorizontalGroupAttribute(string group, float width = 0, int marginLeft = 0, int marginRight = 0, float order = 0)
        {
            GroupID = group;
            Width = width;
            MarginLeft = marginLeft;
            MarginRight = marginRight;
            Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ToggleGroupAttribute : Attribute
    {
        public string ToggleMemberName;
        public string ToggleGroupTitle;

        public ToggleGroupAttribute(string toggleMemberName, string groupTitle)
        {
            ToggleMemberName = toggleMemberName;
            ToggleGroupTitle = groupTitle;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition;
        public bool Animate;

        public ShowIfAttribute(string condition, bool animate = true)
        {
            Condition = condition;
            Animate = animate;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class EnableIfAttribute : Attribute
    {
        public string Condition;

        public EnableIfAttribute(string condition) { Condition = condition; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelTextAttribute : Attribute
    {
        public string Text;

        public LabelTextAttribute(string text) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideLabelAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class EnumToggleButtonsAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Name;
        public ButtonSizes ButtonHeight;

        public ButtonAttribute(string name, ButtonSizes buttonSize)
        {
            Name = name;
            ButtonHeight = buttonSize;
        }
    }
}
