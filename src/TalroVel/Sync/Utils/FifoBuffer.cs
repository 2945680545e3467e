using System.Collections;
using System.Collections.Generic;

namespace TalroVel.Sync.Utils
{
    /// <summary>
    /// Keeps the last Capacity values added; adding to a full buffer drops the oldest value.
    /// Enumerates from the oldest to the newest value.
    /// </summary>
    public class FifoBuffer<T> : IEnumerable<T>
    {
        private readonly Queue<T> _items;

        public int Capacity { get; private set; }

        public int Count
        {
            get { return _items.Count; }
        }

        public FifoBuffer(int capacity)
        {
            Capacity = capacity;
            _items = new Queue<T>(capacity);
        }

        public void Add(T item)
        {
            while (_items.Count >= Capacity && _items.Count > 0)
            {
                _items.Dequeue();
            }
            _items.Enqueue(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
