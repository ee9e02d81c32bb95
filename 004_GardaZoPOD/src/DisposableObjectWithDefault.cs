namespace GardaZo.POD
{
	/// <summary>
	/// Lazily holds one shared T per closed generic type. A disposed default is replaced on the
	/// next access.
	/// </summary>
	public abstract class DisposableObjectWithDefault<T>: DisposableObject where T: DisposableObject, new()
	{
		public static T Default
		{
			get
			{
				lock (lockTarget_)
				{
					// Auto create default if instance not created
					if (defaultObject_ == null)
					{
						defaultObject_ = new T();
					}

					// Auto create default if they explicitly disposed it!
					else if (defaultObject_.Disposed)
					{
						defaultObject_ = new T();
					}

					return defaultObject_;
				}
			}
		}

		/// <summary>
		/// Disposes the current default but keeps the reference; the next Default call sees
		/// Disposed and builds a new one.
		/// </summary>
		public static void StaticDispose()
		{
			lock (lockTarget_)
			{
				if (defaultObject_ != null)
				{
					defaultObject_.Dispose();
				}
			}
		}

		private static object lockTarget_ = new object();
		private static T defaultObject_ = null;
	}
}
