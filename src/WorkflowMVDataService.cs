using System;
using System.Data;
using System.Workflow.Activities;
using System.Workflow.Runtime;

namespace MVDataService
{
    /// <summary>
    /// Holds one workflow instance ID; the runtime, exchange service and connector are static and
    /// shared by every instance created through CreateDataService.
    /// </summary>
    public  class WorkflowMVDataService
    {
        private Guid _instanceID = Guid.Empty;

        // Declare a static reference to the service.
        static  WorkflowRuntime _workflowRuntime=null;
        static ExternalDataExchangeService _dataExchangeService=null; 
        static MVDataConnector _dataConnector = null;

        // Variables used to enforce synchronization.
        static object _syncLock = new object();

        // Declare the static registration methods for the service.

        /// <summary>
        /// Declare a method to create a single instance of the  DataExchangeService
        /// and associate it with a workflow.
        /// </summary>
        /// <param name="workflowRuntime">
        /// The workflow that will use the MVDataService. 
        /// </param>
        /// <returns>
        /// An MVDataService whose local data member is associated with the workflow.
        /// </returns>
        public static WorkflowMVDataService  CreateDataService(Guid instanceID,WorkflowRuntime workflowRuntime)
        {

            // The lock makes the check-then-create steps below atomic, so concurrent callers
            // cannot register two exchange services or connectors.
            lock (_syncLock)
            {
                // Check whether the instance member has been instantiated.
                if (_workflowRuntime == null)
                {
                    // Does not exist, so
                    // initialize to the instance.
                    _workflowRuntime = workflowRuntime; 
                }

                // Check whether an instance of the ExternalDataExchangeService has been created.
                if (_dataExchangeService == null)
                { // Does not exist, so
                    // initialize it and associate it with the workflow.
                    _dataExchangeService= new ExternalDataExchangeService();
                    // Uses the first runtime ever passed in, not necessarily the workflowRuntime
                    // argument of this call.
                    _workflowRuntime.AddService(_dataExchangeService);
                }

                MVDataConnector myDataService = (MVDataConnector)_workflowRuntime.GetService(typeof(MVDataConnector));
                if (myDataService == null)
                {
                    // Then this is the first workflow that shares the service.
                    // Instantiate the data service.
                    _dataConnector= new MVDataConnector();

                    // Register the service with the external data exchange.
                    _dataExchangeService.AddService(_dataConnector);
                }
                else
                {
                    _dataConnector = myDataService;
                }


                // Check to see whether a static reference to the service exists
                // and has been registered under this name.
                WorkflowMVDataService s = MVDataConnector.MVDataService;
                // Only one WorkflowMVDataService exists per process; later calls reuse it and
                // retarget it to the new instance ID.
                if (s == null)
                {
                    // If it has not been set, then create it.
                    s = new WorkflowMVDataService(instanceID);
                    MVDataConnector.MVDataService = s;
                }
                else
                {
                    // Retargeting changes which instance later events name for every holder of
                    // this shared object.
                    s.InstanceID = instanceID;
                }

                // Return your data exchange service instance to the host.
                return s;
            } // Exit the lock.
        }

        /// <summary>
        /// A method called by the host activity to register the service
        /// with the workflow that will use it.
        /// </summary>
        public static WorkflowMVDataService GetRegisteredWorkflowDataService(Guid instanceID)
        {
            // Takes the same lock as CreateDataService so it never reads the service while
            // creation is in progress.
            lock (_syncLock)
            {
                // Retrieve the registered data service from the connector.
                WorkflowMVDataService s = MVDataConnector.MVDataService;

                // Succeeds only after CreateDataService has run at least once.
                if (s == null)
                {
                    throw new Exception("Error configuring data service...service cannot be null.");
                }
                return s;
            } // Exit the lock.
        }

        /// <summary>
        /// Private so instances come from CreateDataService; registers itself on the connector as a
        /// side effect.
        /// </summary>
        private WorkflowMVDataService(Guid instanceID)
        {
            _instanceID = instanceID;
            MVDataConnector.MVDataService = this;
        }
        /// <summary>
        /// Clears the shared statics, so collecting this object also detaches state used by any
        /// later instance.
        /// </summary>
        ~WorkflowMVDataService()
        {
            _workflowRuntime=null;
            _dataExchangeService=null;
            _dataConnector=null;
        }
        public DataSet Read()
        {
            return _dataConnector.MVData;
        }
        //Implement the MVDataUpdate event handler
        public event EventHandler<MVDataAvailableArgs> MVDataUpdate;
        public Guid InstanceID
        {
            get
            {
                return _instanceID;
            }
            set
            {
                _instanceID = value;
            }
        }
        public void RaiseMVDataUpdateEvent()
        {
           
            // If the finalizer has cleared the runtime, a new unconfigured runtime is created here
            // rather than reusing the one the connector was registered with.
            if (_workflowRuntime == null)
            {
                // Creating a WorkflowRuntime in a host is expensive; you should do once.
                _workflowRuntime = new WorkflowRuntime();
            }

            // Get an immutable reference to the workflow runtime and get the workflow instance.
            // A completed or unknown instance makes GetWorkflow throw; that must not stop the host
            // hearing of the data already stored.
            try
            {
                _workflowRuntime.GetWorkflow(_instanceID);
            }
            catch (InvalidOperationException)
            {
            }
            // With no subscriber the data stays stored but nobody is told.
            if (MVDataUpdate != null)
            {
                MVDataUpdate(this, new MVDataAvailableArgs(this._instanceID));
            }

        }

    }
}
