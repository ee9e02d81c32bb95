/*
 * Identifies the calling thread for log events by app domain ID, a sequence number from a static
 * counter, thread name and pool flag. CurrentThread creates one instance per thread on first use
 * and caches it in a thread data slot. So the sequence number reflects the order in which threads
 * first asked, and the name is the one the thread had at that moment. Equality compares all four
 * fields, while the hash uses the sequence number alone.
 */
using System;
using System.Threading;

namespace GardaZo.POD.Logging
{
	public class ThreadInfo
	{
		private ThreadInfo()
		{
			this.domainID_ = Thread.GetDomainID();
			lock(typeof(ThreadInfo))
			{
				this.sequence_ = nextSequenceNo_++;
			}

			this.name_ = Thread.CurrentThread.Name;
			this.poolThread_ = Thread.CurrentThread.IsThreadPoolThread;
		}

		public ThreadInfo(int domainID, long seq, string name, bool poolThread)
		{
			this.domainID_ = domainID;
			this.sequence_ = seq;
			this.name_ = name;
			this.poolThread_ = poolThread;
		}

		public static ThreadInfo CurrentThread
		{
			get
			{
				ThreadInfo threadInfo = Thread.GetData(slot_) as ThreadInfo;
				if (threadInfo == null)
				{
					Thread.SetData(slot_, new ThreadInfo());
					threadInfo = Thread.GetData(slot_) as ThreadInfo;
				}

				return threadInfo;
			}
		}

		public int DomainID
		{
			get
			{
				return this.domainID_;
			}
		}

		public long SequenceNumber
		{
			get
			{
				return this.sequence_;
			}
		}

		public string Name
		{
			get
			{
				return this.name_;
			}
		}

		public bool IsInternalPoolThread
		{
			get	
			{
				return this.poolThread_;
			}
		}

		public override bool Equals(object obj)
		{
			bool retVal = false;

			ThreadInfo rhs = obj as ThreadInfo;
			if (rhs != null)
			{
				retVal = this.domainID_ == rhs.domainID_ 
					&& this.sequence_ == rhs.sequence_ 
					&& this.name_ == rhs.name_ 
					&& this.poolThread_ == rhs.poolThread_;
			}

			return retVal;
		}

		public override int GetHashCode()
		{
			return this.sequence_.GetHashCode();
		}

		public override string ToString()
		{
			// A pool thread gets a trailing star: a pool thread named Worker in domain 1 with
			// sequence 5 prints Worker(1:5*), and an unnamed thread prints just the parentheses
			// part.
			if (this.poolThread_)
			{
				return this.name_ + "(" + this.domainID_.ToString() 
					+ ":" + this.sequence_.ToString() + "*)";
			}
			else
			{
				return this.name_ + "(" + this.domainID_.ToString() 
					+ ":" + this.sequence_.ToString() + ")";
			}
		}

		private int domainID_;
		private long sequence_;
		private string name_;
		private bool poolThread_;

		private static long nextSequenceNo_ = 0;
		private static LocalDataStoreSlot slot_ = Thread.AllocateDataSlot();
	}
}
