// Stand-in for Windows Workflow Foundation 3's runtime: only the members that MVDataService calls.
using System;
using System.Collections.Generic;

namespace System.Workflow.Activities
{
    public class ExternalDataExchangeService
    {
        internal readonly List<object> Services = new List<object>();

        public void AddService(object service)
        {
            // This stub only records the object, and it accepts null and duplicates; the Workflow
            // Foundation class also inspects the service's ExternalDataExchange interfaces and
            // subscribes to their events to route them to workflow instances.
            Services.Add(service);
        }
    }

    [Serializable]
    public class ExternalDataEventArgs : EventArgs
    {
        public ExternalDataEventArgs(Guid instanceId)
        {
            InstanceId = instanceId;
        }

        public Guid InstanceId { get; }
    }

    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class ExternalDataExchangeAttribute : Attribute
    {
    }
}
