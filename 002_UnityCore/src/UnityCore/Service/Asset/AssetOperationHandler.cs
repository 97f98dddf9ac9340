/*
 * Runs queued asset operations from a single coroutine, ticking each one once per frame. When an
 * operation finishes, its follow-up operations join the queue. After each tick the handler reports
 * progress, and once the queue drains it raises completion and resets its counter.
 */
namespace UnityCore.Service.Asset
{
    using Operation;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class AssetOperationHandler
    {
        /// <summary>
        /// Counts operations added since the queue last drained. It is the denominator of Progress.
        /// </summary>
        private int operationCounter;
        private readonly List<IAssetOperation> operations = new List<IAssetOperation>();

        public event Action<float> OnProgress;
        public event Action OnComplete;

        public float Progress { get; private set; }

        public bool IsLoading { get { return this.operations.Count > 0; } }

        public void Add(IAssetOperation operation)
        {
            // Adding the same operation twice is ignored.
            if(!this.operations.Contains(operation))
            {
                this.operations.Add(operation);
                operation.Start();
                this.operationCounter++;

                // The coroutine starts only when the queue goes from empty to one, so at most one
                // runs at a time.
                if(this.operations.Count == 1)
                {
                    GlobalState.RunCoroutine(this.CompleteOperations());
                }
            }
        }

        private IEnumerator CompleteOperations()
        {
            while(this.operations.Count > 0)
            {
                // Waits a frame before each pass, so even an operation that is already finished
                // completes on the next frame.
                yield return null;
                this.UpdateOperations();
                // Progress is the share of added operations that have left the queue. For example,
                // 4 added with 1 left gives 1 - 1/4 = 0.75.
                this.Progress = 1f - this.operations.Count / (float)this.operationCounter;

                if(this.OnProgress != null)
                {
                    this.OnProgress(this.Progress);
                }
            }

            // Resetting here makes the next batch's progress start fresh.
            this.operationCounter = 0;

            if(this.OnComplete != null)
            {
                this.OnComplete();
            }
        }

        private void UpdateOperations()
        {
            int index = 0;
            int count = this.operations.Count;
            IAssetOperation operation = null;

            // Update returning true means the operation is still running. Otherwise it completes
            // and is removed in place. Because RemoveAt shifts the next item into the same index,
            // the index is not advanced.
            while(index < count)
            {
                operation = this.operations[index];

                if(operation.Update())
                {
                    index++;
                    continue;
                }

                operation.Complete();
                this.operations.RemoveAt(index);

                IEnumerable<IAssetOperation> next = operation.Next;

                if(next != null)
                {
                    // Follow-ups go to the end of the list, and count is refreshed, so they get
                    // their first Update in this same pass. That Update also starts them once
                    // their prerequisites have reached zero.
                    this.operations.AddRange(next.Where(newOperation => !this.operations.Contains(newOperation)));
                }

                count = this.operations.Count;
            }
        }
    }
}
