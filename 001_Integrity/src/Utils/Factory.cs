/*
 * Generic object pool: a queue holds ready items that Create builds in batches, New hands them
 * out, and Free or FreeListItems put them back. Subclasses supply Create; NewObject and FreeObject
 * reach the same pool without the type parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integrity.Utils;

namespace Integrity.Utils
{
    public abstract class Factory<T> : IFactory
    {
        private Queue<T> cache;
        /// <summary>
        /// Batch and target size; only the queue's initial capacity, since the queue grows as items
        /// are freed.
        /// </summary>
        private int cacheCount = 20;

        public Factory()
        {
            cache = new Queue<T>(cacheCount);
        }

        public Factory(int cc)
        {
            cacheCount = cc;
            cache = new Queue<T>(cacheCount);
        }

        protected abstract T Create();
        
        /// <summary>
        /// Tops the queue up to cacheCount: with 5 queued and cacheCount 20 it creates 15, and a
        /// fuller queue is left as is.
        /// </summary>
        public virtual void PopulateCache()
        {
            if (cache.Count < cacheCount)
            {
                int diff = cacheCount - cache.Count;
                for (int i = 0; i < diff; i++)
                {
                    cache.Enqueue(Create());
                }
            }
        }

        /// <summary>
        /// An empty queue gets a whole batch, so with cacheCount 20 one call creates 20 and leaves
        /// 19 queued; with cacheCount 0 nothing is created and Dequeue throws
        /// InvalidOperationException.
        /// </summary>
        public virtual T New()
        {
            if (cache.Count == 0)
            {
                for (int i = 0; i < cacheCount; i++)
                {
                    cache.Enqueue(Create());
                }
            }

            T item = cache.Dequeue();
            return item;
        }

        /// <summary>
        /// Nothing checks the queue first, so freeing the same item twice queues it twice and New
        /// can hand it out twice.
        /// </summary>
        public virtual void Free(T ic)
        {
            cache.Enqueue(ic);
        }

        public void FreeListItems(List<T> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                Free(l[i]);
            }
        }

        protected bool Contains(T o)
        {
            bool contains = false;
            for (int i = 0; i < cache.Count; i++)
            {
                if (cache.ElementAt(i).Equals(o))
                {
                    contains = true;
                }
            }
            return contains;
        }

        public object NewObject()
        {
            return New();
        }

        public void FreeObject(object obj)
        {
            Free((T)obj);
        }

        /// <summary>
        /// Lazy view of the live queue; a New or Free during enumeration makes the enumerator throw
        /// InvalidOperationException.
        /// </summary>
        protected IEnumerable<T> CacheToEnumerable()
        {
            return cache.AsEnumerable();
        }
    }
}
