/*
 * Work event that collects distinct objects. AddUnique ignores an object already in the list by
 * Equals, and for a new one runs Execute and Complete at once, on the calling thread.
 */
namespace Integrity.Work
{
    using System;
    using System.Collections.Generic;

    public class WorkEventUniqueObjects<T> : WorkEvent
    {
        public List<T> Objects;

        public WorkEventUniqueObjects()
        {
            this.Objects = new List<T>();
        }

        public void AddUnique(T mc)
        {
            if (!this.Objects.Contains(mc))
            {
                this.Objects.Add(mc);
                this.Execute(null);
                this.Complete();
            }
        }
    }
}
