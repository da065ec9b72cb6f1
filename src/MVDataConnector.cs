using System;
using System.Data;
using System.Workflow.Activities;
namespace MVDataService
{
    /// <summary>
    /// The sealed class implements the IMVDataService to declare
    /// one event that supplies MVData.
    /// </summary>
    [ExternalDataExchangeAttribute]
    public interface IMVDataService
    {
        /// <summary>
        /// Supplies new MVData to the host.
        /// </summary>
        void MVDataUpdate(DataSet mvData);

    }

    /// <summary>
    /// One connector is shared; it keeps only the latest DataSet and forwards notification through
    /// the static service.
    /// </summary>
    public sealed class MVDataConnector : IMVDataService 
    {
       DataSet _dataValue;
       /// <summary>
       /// Static, so every connector notifies the same WorkflowMVDataService.
       /// </summary>
       private static  WorkflowMVDataService _service = null;
       private static object _syncLock = new object();

       /// <summary>
       /// Setting null throws; once set the service can be replaced but never cleared.
       /// </summary>
       public static WorkflowMVDataService MVDataService
       {
           get
           {
               return _service;
           }
           set
           {
               if (value != null)
               {
                   lock (_syncLock)
                   {
                       if (value != null)
                       {
                           _service = value;
                       }
                       else
                       {
                           throw new InvalidOperationException("You must provide a service instance.");
                       }
                   }
               }
               else
               {
                   throw new InvalidOperationException("You must provide a service instance.");
               }
           }
       }
       // The DataExchangeService class implements the IDataExchangeService interface.
       // IMPLEMENTATION NOTE: The following implementation
       // is for demonstration purposes only. A threading race
       // condition exists between the host and this method.
       // The host application has a different thread than the one 
       // calling the method implemented here.
       public DataSet MVData
       {
           // Returns the last DataSet passed to MVDataUpdate, or null before any update.
           get { return _dataValue; }
       }
       // The method that implements the service.
       // This implementation is just for demonstration. You might use this method
       // and read from a pipe or file.
       public void MVDataUpdate(DataSet mvData)
       {
           // Each update overwrites the previous DataSet, so a host reading late sees only the
           // newest one; storing it before raising the event lets handlers read it through Read.
           _dataValue = mvData;
           // Raise the event that will notify the host
           // that the Data is available.
           _service.RaiseMVDataUpdateEvent();
       }
    }
}
