/*
 * Base for component descriptions: disposable, with a virtual Copy that does nothing until a
 * subclass overrides it.
 */
using System;

namespace Integrity.Component
{
    public class IntegrityDescription : IDisposable
    {
        public IntegrityDescription() { }
        
        public virtual void Dispose() { }

        public virtual void Copy(IntegrityDescription id) { }
    }
}
