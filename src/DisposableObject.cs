/*
 * Implements the dispose pattern. Managed cleanup runs only when disposing is true, native cleanup
 * runs in either case, and then Disposed is raised. The flag is set in a finally block, so a
 * cleanup that throws still leaves the object marked disposed.
 */
using System;
using System.Xml.Serialization;

namespace P7ZipSharp
{
	public class DisposedEventArgs : EventArgs
	{
		public DisposedEventArgs(bool disposing)
		{
			this.Disposing = disposing;
		}

		public bool Disposing { get; private set; }
	}

	[Serializable]
	public abstract class DisposableObject : IDisposable
	{
		[field:NonSerialized]
		public event EventHandler<DisposedEventArgs> Disposed;

		[XmlIgnore]
		public bool IsDisposed { get; protected set; }

		private void FireDisposed(DisposedEventArgs e)
		{
			var handler = Disposed;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		protected virtual void CleanUpManagedResources() {}

		protected virtual void CleanUpNativeResources() {}

		protected virtual void Dispose(bool disposing)
		{
			try
			{
				// A second Dispose does no cleanup and raises no event.
				if (!this.IsDisposed)
				{
					if (disposing)
					{
						this.CleanUpManagedResources();
					}
					this.CleanUpNativeResources();

					// Fire our disposed event
					this.FireDisposed(new DisposedEventArgs(disposing));
				}
			}
			finally
			{
				this.IsDisposed = true;
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		public void VerifyNotDisposed()
		{
			if (this.IsDisposed)
			{
				throw new ObjectDisposedException(this.GetType().ToString());
			}
		}
	}
}
