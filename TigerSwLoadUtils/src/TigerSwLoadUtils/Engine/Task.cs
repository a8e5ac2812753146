/*
 * Models queued work and reports when all of it is done. A Task pairs a priority and a TaskType
 * with an untyped Parameters object, which callers cast back according to Type, for example to
 * LoadSwPackagesTaskParameters for a package load. Each task's Ready flag is set from outside, and
 * TaskManager.Ready combines the flags of every task in its list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TigerSwLoadUtils.Authentication;
using TigerSwLoadUtils.Converters;
using TigerSwLoadUtils.ErrorCodes;
using TigerSwLoadUtils.Forms;
using TigerSwLoadUtils.IO;
using Software = TigerSwLoadUtils.Objects.Software;

namespace TigerSwLoadUtils.Engine
{
    public class LoadSwPackagesTaskParameters
    {
        public LoadSwPackagesTaskParameters(List<Software> softwares, string prodInfoLocation)
        {
            this.Softwares = softwares;
            this.ProductInfoLocation = prodInfoLocation;
        }

        public List<Software> Softwares { get; private set; }
        public string ProductInfoLocation { get; private set; } 
    }

    /// <summary>
    /// Parameters holds a task-specific object; for a package load, that is
    /// LoadSwPackagesTaskParameters.
    /// </summary>
    public class Task
    {
        public Task(int priority, TaskType type, object parameters)
        {
            this.Priority = priority;
            this.Type = type;
            this.Parameters = parameters;
            // Every new task starts not ready, so TaskManager.Ready stays false until some caller
            // marks it done.
            Ready = false;
        }

        public int Priority { get; private set; }
        public TaskType Type { get; private set; }
        public object Parameters { get; private set; }
        public bool Ready { get; set; }    
    }

    public class TaskManager
    {
        public TaskManager()
        {
            this.Tasks = new List<Task>();
        }

        /// <summary>
        /// Only the constructor assigns this list, so it is never replaced; tasks are added or
        /// removed directly on it.
        /// </summary>
        public List<Task> Tasks { get; private set; }

        /// <summary>
        /// An empty task list counts as ready.
        /// </summary>
        public bool Ready
        {
            get
            {
                // With tasks marked [true, false] the loop returns false at the second task; with
                // no tasks it falls through to true.
                if (Tasks != null && Tasks.Count > 0)
                {
                    foreach (Task task in Tasks)
                    {
                        if (!task.Ready)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
    }
}
