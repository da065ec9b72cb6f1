// Stand-in for Windows Workflow Foundation 3's runtime: only the members that MVDataService and its
// example call. It runs no workflows; it holds services and hands them out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Workflow.Activities;

namespace System.Workflow.Runtime
{
    public class WorkflowRuntime
    {
        private readonly List<object> _services = new List<object>();

        public void AddService(object service)
        {
            _services.Add(service);
        }

        /// <summary>
        /// Returns the first added service of the type or, as a workflow finds a local service,
        /// the first one of that type held by an added ExternalDataExchangeService; else null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return _services.FirstOrDefault(serviceType.IsInstanceOfType)
                ?? _services.OfType<ExternalDataExchangeService>()
                    .SelectMany(exchange => exchange.Services)
                    .FirstOrDefault(serviceType.IsInstanceOfType);
        }

        /// <summary>
        /// Runs no workflows, so no instance is ever loaded: as for a completed or unknown
        /// instance, this throws.
        /// </summary>
        public WorkflowInstance GetWorkflow(Guid instanceId)
        {
            throw new InvalidOperationException("Workflow with id \"" + instanceId + "\" is not loaded.");
        }
    }

    public class WorkflowInstance
    {
    }
}
