/*
 * Runs the thread pool with a single runner that a gate holds busy while more work is queued
 * behind it. Once the gate opens, the rest of the busy group is expected to finish first, then the
 * waiting groups in priority order, and then Idle is raised. Queuing a conflicted group while the
 * only runner is full must not throw, and its item must still run later.
 */
using System.Collections.Generic;
using System.Threading;
using Xunit;
using Pool = WelreZa.Core.Thread.ThreadPool;

namespace WelreZa.Tests.Core
{
    public class ThreadPoolTests
    {
        [Fact]
        public void RunsWaitingGroupsByPriorityThenReportsIdle()
        {
            var pool = new Pool(1, "test") { EnableStatistic = false };
            var idle = new ManualResetEvent(false);
            pool.Idle += () => idle.Set();
            var order = new List<string>();
            var started = new ManualResetEvent(false);
            var gate = new ManualResetEvent(false);

            var busy = pool.CreateWorkItemsGroup();
            // The first item blocks the only runner on the gate, so everything queued after it has
            // to wait. Waiting for started makes sure the runner is inside the item before the
            // rest is queued.
            busy.QueueWorkItem(() => { started.Set(); gate.WaitOne(); });
            Assert.True(started.WaitOne(5000));
            for (int i = 0; i < 3; i++) busy.QueueWorkItem(() => { lock (order) order.Add("busy"); });
            pool.CreateWorkItemsGroup(1, ThreadPriority.Lowest).QueueWorkItem(() => { lock (order) order.Add("low"); });
            pool.CreateWorkItemsGroup(1, ThreadPriority.Highest).QueueWorkItem(() => { lock (order) order.Add("high"); });
            gate.Set();

            Assert.True(idle.WaitOne(5000));
            // The busy group's three items run first. The Highest group then runs ahead of the
            // Lowest one, although the low item was queued earlier.
            Assert.Equal(new[] { "busy", "busy", "busy", "high", "low" }, order);
        }

        [Fact]
        public void AConflictedGroupQueuedWhileEveryRunnerIsFullRunsLater()
        {
            var pool = new Pool(1, "test") { EnableStatistic = false };
            var started = new ManualResetEvent(false);
            var gate = new ManualResetEvent(false);
            var ran = new ManualResetEvent(false);

            // The pool's only runner is busy and holds as many waiting items as it takes.
            var busy = pool.CreateWorkItemsGroup();
            busy.QueueWorkItem(() => { started.Set(); gate.WaitOne(); });
            Assert.True(started.WaitOne(5000));
            for (int i = 0; i < 3; i++) busy.QueueWorkItem(() => { });

            // Record.Exception returns null when the queuing call does not throw.
            Assert.Null(Record.Exception(() => pool.CreateWorkItemsConflictedGroup().QueueWorkItem(() => ran.Set())));
            gate.Set();
            Assert.True(ran.WaitOne(5000));
        }
    }
}
