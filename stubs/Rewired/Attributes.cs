// Stand-in for Rewired's editor attributes (ActionIdProperty, ActionIdFieldInfo, PlayerIdFieldInfo): a plain stand-in; they only keep their arguments.
using System;

namespace Rewired
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionIdPropertyAttribute : Attribute
    {
        public Type Type { get; }
        public ActionIdPropertyAttribute(Type type)
        {
            Type = type;
        }
    }
}

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PlayerIdFieldInfoAttribute : Attribute
    {
        public string friendlyName;
    }
}
