using System;
using System.Workflow.Activities;
using System.Data.SqlClient;

namespace MVDataService
{
    /// <summary>
    /// The ExternalDataEventArgs class is a base class
    /// for all event arguments.
    /// This class demonstrates how you can pass
    /// information about an event to the workflow.
    /// </summary>
    [Serializable]
    public class MVDataAvailableArgs : ExternalDataEventArgs
    {
        // Define a default constructor.
        public MVDataAvailableArgs(Guid instanceId)
            : base(instanceId)
        {
        }

    }
}
