/*
 * Keeps a count of live instances for each concrete type and gives subclasses a once-only Dispose.
 * The constructor adds one for GetType(), and Dispose subtracts one after running OnDispose.
 * HandleConstructorException subtracts one for an instance whose subclass constructor failed after
 * this base constructor had counted it. Every count change happens under a lock on the shared
 * dictionary, and each instance's Dispose is serialized on its own lock object, exposed as
 * LifetimeMutex.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GardaZo.POD.Logging;

namespace GardaZo.POD
{
	public abstract class DisposableObject: IDisposable
	{
		public DisposableObject()
		{
			lock (counts_)
			{
				Type classType = this.GetType();

				if (!counts_.ContainsKey(classType))
				{
					counts_.Add(classType, 0);
				}

				counts_[classType]++;

				logger_.LogTrace("Created disposable object '{0}' - Count={1}", classType.Name, counts_[classType]);
			}
		}

		protected abstract void OnDispose();

		public void Dispose()
		{
			lock (this.disposeLockObject_)
			{
				if (!this.disposed_)
				{
					this.disposed_ = true;

					// An exception from OnDispose is logged and counted, not rethrown, so the
					// object still ends up marked disposed and its count still drops.
					try
					{
						this.OnDispose();
					}
					catch (Exception e)
					{
						logger_.LogError("Dispose failed: {0}", e);
						System.Threading.Interlocked.Increment(ref failedDisposeCount_);
					}

					lock (counts_)
					{
						Type classType = this.GetType();

						// ResetCounts may have cleared the entry while this object was alive;
						// re-adding it at zero lets the count go to -1 instead of failing on a
						// missing key.
						if (!counts_.ContainsKey(classType))
						{
							counts_.Add(classType, 0);
						}

						counts_[classType]--;

						logger_.LogTrace("Disposed disposable object '{0}' - Count={1}", classType.Name, counts_[classType]);
					}
				}
				else
				{
					logger_.LogTrace("Attempt to dispose object more than once. Class='{0}'", this.GetType().Name);
				}
			}
		}

		public object LifetimeMutex
		{
			get
			{
				return this.disposeLockObject_;
			}
		}

		public bool Disposed
		{
			get
			{
				return this.disposed_;
			}
		}

		public static void ResetCounts()
		{
			lock (counts_)
			{
				failedDisposeCount_ = 0;
				counts_.Clear();
			}
		}

		public static int ActiveCount
		{
			get
			{
				int sum = 0;

				lock (counts_)
				{
					foreach (Type key in counts_.Keys)
					{
						// The sum covers all types, so negative entries left after ResetCounts
						// offset positive ones.
						sum += (int)counts_[key];
					}
				}

				return sum;
			}
		}

		public static int FailedDisposeCount
		{
			get
			{
				return failedDisposeCount_;
			}
		}

		public static void WriteCounts(TextWriter writer)
		{
			lock (counts_)
			{
				foreach (Type key in counts_.Keys)
				{
					if (counts_[key] != 0)
					{
						writer.WriteLine("*** ACTIVE: {0} x {1} ***", counts_[key], key.FullName);
					}
				}
			}
		}

		
		protected void ThrowOnDisposed()
		{
			if (this.disposed_)
			{
				throw new ObjectDisposedException(this.GetType().Name);
			}
		}

		protected void HandleConstructorException()
		{
			lock (counts_)
			{
				Type classType = this.GetType();

				if (!counts_.ContainsKey(classType))
				{
					counts_.Add(classType, 0);
				}

				int countAfterRemove = (int) counts_[classType];

				counts_[classType] = countAfterRemove - 1;

				logger_.LogTrace("Disposed disposable object '{0}' - Count={1}", classType.Name, countAfterRemove - 1);
			}
		}

		private static Dictionary<Type, long> counts_ = new Dictionary<Type, long>();
		private static int failedDisposeCount_ = 0;
		private static Logger logger_ = new ClassLogger(false, LogStream.POD);
		private object disposeLockObject_ = new object();
		private bool disposed_ = false;
	}
}
