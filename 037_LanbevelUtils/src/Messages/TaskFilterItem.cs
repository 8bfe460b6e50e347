/*
 * Message filters keyed on the task code alone, or on task and type together; the subclass reuses
 * the task check and adds its own type comparison in IsMatch and IsEqual.
 */
using System.Runtime.Serialization;

namespace Lanbevel.Utils.Messages
{
    /// <summary>
    /// This class can be used to create task filters
    /// </summary>
    [DataContract]
    public class TaskFilterItem : MessageFilterItem
    {
        [DataMember]
        public string Task
        {
            get;
            set;
        }

        public override bool IsMatch(IMessage message)
        {
            // Uses an ordinal, case-sensitive string comparison; ShortMessage upper-cases its
            // task, so a filter Task "0a" never matches a message built with "0a".
            return (message.Task.Equals(Task));
        }

        public override bool IsEqual(MessageFilterItem other)
        {
            TaskFilterItem taskFilter = other as TaskFilterItem;
            return (taskFilter != null && Task.Equals(taskFilter.Task));
        }

        public override string ToString()
        {
            return "TaskFilterItem(Task=" + Task + "," + base.ToString() + ")";
        }
    }

    /// <summary>
    /// This class can be used to create task-type filters
    /// </summary>
    [DataContract]
    public class TaskTypeFilterItem : TaskFilterItem
    {
        [DataMember]
        public string Type
        {
            get;
            set;
        }

        public override bool IsMatch(IMessage message)
        {
            return base.IsMatch(message) && message.Type.Equals(Type);
        }

        public override bool IsEqual(MessageFilterItem other)
        {
            TaskTypeFilterItem taskTypeFilter = other as TaskTypeFilterItem;
            // TaskFilterItem.IsEqual alone also accepts a TaskTypeFilterItem with the same task,
            // because its as-cast succeeds for the subclass; this override requires both sides to
            // be TaskTypeFilterItem with an equal Type.
            return (taskTypeFilter != null && base.IsEqual(taskTypeFilter) && Type.Equals(taskTypeFilter.Type));
        }

        public override string ToString()
        {
            return "TaskTypeFilterItem(Type=" + Type + "," + base.ToString() + ")";
        }
    }
}
