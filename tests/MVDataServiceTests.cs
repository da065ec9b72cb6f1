/*
 * Checks how WorkflowMVDataService registers with a WorkflowRuntime and how the connector found in
 * that runtime delivers DataSets to it. CreateDataService hands back one shared service object and
 * retargets its InstanceID on each call. Data pushed through the connector is raised as an event
 * and kept for Read. A fresh load of the assembly shows that the registry lookup fails until a
 * service has been created.
 */
using System;
using System.Data;
using System.Reflection;
using System.Runtime.Loader;
using System.Workflow.Runtime;
using Xunit;

namespace MVDataService.Tests
{
    // The library's statics live for the whole process: every test registers with the same runtime
    // first, so none depends on which test ran before it.
    public class MVDataServiceTests
    {
        static readonly WorkflowRuntime Runtime = new WorkflowRuntime();

        /// <summary>
        /// The object registered under IMVDataService is the connector side; tests push data
        /// through it.
        /// </summary>
        static IMVDataService Connector()
        {
            return (IMVDataService)Runtime.GetService(typeof(IMVDataService));
        }

        [Fact]
        public void RegisterReusesServiceAndConnector()
        {
            Guid id1 = Guid.NewGuid(), id2 = Guid.NewGuid();
            WorkflowMVDataService first = WorkflowMVDataService.CreateDataService(id1, Runtime);
            Assert.Equal(id1, first.InstanceID);
            object connector = Runtime.GetService(typeof(MVDataConnector));
            Assert.IsType<MVDataConnector>(connector);

            // The same object comes back, and its InstanceID is overwritten: after id1 then id2 it
            // reads id2.
            WorkflowMVDataService second = WorkflowMVDataService.CreateDataService(id2, Runtime);
            Assert.Same(first, second);
            Assert.Equal(id2, second.InstanceID);
            Assert.Same(connector, Runtime.GetService(typeof(MVDataConnector)));

            // The setter rejects null, so the connector can never be left without a service.
            InvalidOperationException e = Assert.Throws<InvalidOperationException>(() => MVDataConnector.MVDataService = null);
            Assert.Equal("You must provide a service instance.", e.Message);
        }

        [Fact]
        public void LookUpFindsServiceOnlyAfterCreate()
        {
            Guid id = Guid.NewGuid();
            WorkflowMVDataService service = WorkflowMVDataService.CreateDataService(id, Runtime);
            Assert.Same(service, WorkflowMVDataService.GetRegisteredWorkflowDataService(id));

            // A fresh copy of the library has statics that no CreateDataService has touched.
            AssemblyLoadContext context = new AssemblyLoadContext("fresh", isCollectible: true);
            try
            {
                // Loading the same path into a separate context gives distinct types with their
                // own untouched statics. Reflection is needed because the compile-time types
                // belong to the default context.
                Assembly fresh = context.LoadFromAssemblyPath(typeof(WorkflowMVDataService).Assembly.Location);
                MethodInfo lookUp = fresh.GetType("MVDataService.WorkflowMVDataService").GetMethod("GetRegisteredWorkflowDataService");
                // Invoke wraps whatever the method throws, so the message is checked on
                // InnerException.
                TargetInvocationException e = Assert.Throws<TargetInvocationException>(() => lookUp.Invoke(null, new object[] { id }));
                Assert.Equal("Error configuring data service...service cannot be null.", e.InnerException.Message);
            }
            finally
            {
                // Runs even when an assertion fails, so the collectible context is always
                // released.
                context.Unload();
            }
        }

        [Fact]
        public void UpdateRaisesEventForCurrentInstance()
        {
            WorkflowMVDataService service = WorkflowMVDataService.CreateDataService(Guid.NewGuid(), Runtime);
            int calls = 0;
            // Counting calls proves the event is raised exactly once per update, with the service
            // as sender.
            EventHandler<MVDataAvailableArgs> handler = (sender, args) =>
            {
                calls++;
                Assert.Same(service, sender);
                Assert.Equal(service.InstanceID, args.InstanceId);
            };
            service.MVDataUpdate += handler;
            try
            {
                Connector().MVDataUpdate(new DataSet());
            }
            finally
            {
                // The service is shared process-wide, so a handler left attached would keep firing
                // on other tests' updates.
                service.MVDataUpdate -= handler;
            }
            Assert.Equal(1, calls);
        }

        [Fact]
        public void ReadReturnsLastUpdateWithoutHandler()
        {
            WorkflowMVDataService service = WorkflowMVDataService.CreateDataService(Guid.NewGuid(), Runtime);
            DataSet first = new DataSet(), second = new DataSet();
            // No handler is attached here, yet Read still returns the latest DataSet, and each
            // update replaces the previous one.
            Connector().MVDataUpdate(first);
            Assert.Same(first, service.Read());
            Connector().MVDataUpdate(second);
            Assert.Same(second, service.Read());
        }

        [Fact]
        public void ReadSeesUpdateAfterRegisteringWithSecondRuntime()
        {
            WorkflowMVDataService.CreateDataService(Guid.NewGuid(), Runtime);
            // Registering with a second runtime still yields the shared service, so an update sent
            // through the first runtime's connector reaches it.
            WorkflowMVDataService service = WorkflowMVDataService.CreateDataService(Guid.NewGuid(), new WorkflowRuntime());
            DataSet data = new DataSet();
            Connector().MVDataUpdate(data);
            Assert.Same(data, service.Read());
        }
    }
}
