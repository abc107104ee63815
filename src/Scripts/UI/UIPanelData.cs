using System;

namespace UI
{
    public abstract class UIPanelData : IPoolable, IDisposable
    {
        protected abstract void InternalClean();

        void IPoolable.Clean()
        {
            InternalClean();
        }

        public void Dispose()
        {
            typeof(Pool<>).MakeGenericType(GetType()).GetMethod("Return").Invoke(null, new object[] { this });
        }
    }
}
