using System;
using System.Data;
using System.Workflow.Runtime;

namespace MVDataService.Example
{
    /// <summary>
    /// Plays the workflow host: registers the service, listens for MVData, and does what a
    /// workflow's external method call would, sending one table with a row for each argument.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            WorkflowRuntime runtime = new WorkflowRuntime();
            Guid instanceID = Guid.NewGuid();
            WorkflowMVDataService service = WorkflowMVDataService.CreateDataService(instanceID, runtime);

            service.MVDataUpdate += (sender, e) =>
                Console.WriteLine("MVData available for instance {0}: {1} rows",
                    e.InstanceId, service.Read().Tables[0].Rows.Count);

            DataTable table = new DataTable("MVData");
            table.Columns.Add("Value", typeof(string));
            foreach (string value in args)
            {
                table.Rows.Add(value);
            }
            DataSet mvData = new DataSet();
            mvData.Tables.Add(table);
            ((IMVDataService)runtime.GetService(typeof(IMVDataService))).MVDataUpdate(mvData);

            foreach (DataRow row in WorkflowMVDataService.GetRegisteredWorkflowDataService(instanceID).Read().Tables[0].Rows)
            {
                Console.WriteLine(row["Value"]);
            }
        }
    }
}
