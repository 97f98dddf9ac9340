/*
 * Base for chainable asset operations. Each operation holds follow-ups, and each follow-up counts
 * its unfinished prerequisites. An operation begins only when that count is zero. Completing an
 * operation lowers the count of each follow-up. Canceling passes down the chain so dependent work
 * never runs. Subclasses supply the begin, update and complete steps.
 */
namespace UnityCore.Service.Asset.Operation
{
    using System.Collections.Generic;

    public abstract class BaseAssetOperation : IAssetOperation
    {
        private List<IAssetOperation> next;
        private bool started;

        protected abstract void BeginOperation();

        protected abstract bool UpdateOperation();

        protected abstract void CompleteOperation();

        public int PrerequisiteCount { get; set; }

        public IEnumerable<IAssetOperation> Next
        {
            get { return this.next; }
        }

        protected bool Canceled { get; private set; }

        /// <summary>
        /// A follow-up is linked only once, so its prerequisite count rises once per prerequisite.
        /// For example, if A and B both add C, C.PrerequisiteCount is 2, and C starts only after
        /// both complete.
        /// </summary>
        public void Add(IAssetOperation operation)
        {
            this.next = this.next ?? new List<IAssetOperation>();

            if(!this.next.Contains(operation))
            {
                this.next.Add(operation);
                operation.PrerequisiteCount++;
            }
        }

        public void Start()
        {
            // Calling Start more than once is harmless. It does nothing until the operation is
            // uncanceled, not yet started, and free of pending prerequisites.
            if(!this.Canceled && !this.started && this.PrerequisiteCount == 0)
            {
                this.started = true;
                this.BeginOperation();
            }
        }

        /// <summary>
        /// Returns true while work remains. An operation that has not started tries to start here
        /// and reports true, so it stays queued until it runs. Once canceled it reports false, so
        /// the handler completes it.
        /// </summary>
        public bool Update()
        {
            bool updated = true;

            if(this.started && !this.Canceled)
            {
                updated = this.UpdateOperation();
            }
            else
            {
                this.Start();
            }

            return this.Canceled ? false : updated;
        }

        public void Complete()
        {
            this.CompleteOperation();

            if(this.next != null)
            {
                foreach(IAssetOperation operation in this.next)
                {
                    operation.PrerequisiteCount--;
                }
            }
        }

        public void Cancel()
        {
            if(!this.Canceled)
            {
                this.Canceled = true;

                if(this.next != null)
                {
                    foreach(IAssetOperation operation in this.next)
                    {
                        operation.Cancel();
                    }
                }
            }
        }
    }
}
