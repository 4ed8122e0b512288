/*
 * A FIFO queue in which every operation takes the same private lock, so calls from different
 * threads never interleave inside the Queue<T>.
 */
using System.Collections.Generic;

namespace DorsaTro.Comms
{
    public class ThreadSafeQueue<T>
    {
        public ThreadSafeQueue()
        {
            theLock = new object();
		    mQueue = new Queue<T>();
        }

        public void Enqueue(T theObject)
        {
            lock(theLock)
				mQueue.Enqueue(theObject);
        }

        /// <summary>
        /// Dequeue and Peek throw InvalidOperationException on an empty queue. A Count checked
        /// beforehand can be stale once its lock is released.
        /// </summary>
        public T Dequeue()
        {
            lock(theLock)
				return mQueue.Dequeue();
        }

        public void Flush()
        {
            lock(theLock)
				mQueue.Clear();
        }

        public T Peek()
        {
            lock(theLock)
				return mQueue.Peek();
        }

        public int Count
        {
            get
            {
                int nRetVal = 0;

                lock (theLock)
                    nRetVal = mQueue.Count;

                return nRetVal;
            }
        }

        object theLock;
        Queue<T> mQueue;
    }
}
