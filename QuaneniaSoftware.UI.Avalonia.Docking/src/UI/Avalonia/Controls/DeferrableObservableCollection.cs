using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
	/// <summary>
	/// Represents an observable collection whose change notifications can be deferred into one reset.
	/// </summary>
	public class DeferrableObservableCollection<T> : ObservableCollection<T>
	{
		private int deferCount;
		private bool hasDeferredChanges;

		/// <summary>Initializes a new instance of the <see cref="DeferrableObservableCollection{T}"/> class.</summary>
		/// <param name="items">The initial items, or <c>null</c>.</param>
		/// <param name="isDeferred">Whether notifications start deferred.</param>
		public DeferrableObservableCollection(IEnumerable<T> items, bool isDeferred)
			: base(items ?? Array.Empty<T>())
		{
			if (isDeferred)
				deferCount = 1;
		}

		/// <summary>Defers notifications until the returned object is disposed.</summary>
		public IDisposable DeferNotifications()
		{
			deferCount++;
			return new Resumer(this);
		}

		/// <inheritdoc/>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (deferCount > 0)
				hasDeferredChanges = true;
			else
				base.OnCollectionChanged(e);
		}

		private void Resume()
		{
			if (--deferCount == 0 && hasDeferredChanges)
			{
				hasDeferredChanges = false;
				base.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		private sealed class Resumer : IDisposable
		{
			private DeferrableObservableCollection<T> owner;

			public Resumer(DeferrableObservableCollection<T> owner) => this.owner = owner;

			public void Dispose()
			{
				owner?.Resume();
				owner = null;
			}
		}
	}
}
