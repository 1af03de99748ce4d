using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using GARVOLIX.Utils;
using GARVOLIX.Utils.Logger;
using GARVOLIX.ViewModels.Exceptions;

namespace GARVOLIX.ViewModels.Helpers
{
	/// <summary>
	/// ObservableCollection, при модификации которой синхронизация подписчиков прозрачно перенаправляется в контекст UI-потока.
	/// Имеет защиту от дедлоков.
	/// </summary>
	public class AsyncObservableCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged, IDisposable
	{
		private const string CountString = "Count";
		private const string IndexerName = "Item[]";
		private const int DeadlockDetectTimeout = 1000;

		private readonly object _locker = new object();
		/// <summary>
		/// The context is captured on the constructing thread, so build the collection on the UI
		/// thread if notices should go there; otherwise it may be null.
		/// </summary>
		private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
		private readonly SimpleMonitor _monitor = new SimpleMonitor();

		private IList<T> _items;

		/// <summary>
		/// Начало типа AsyncObservableCollection.
		/// </summary>
		public AsyncObservableCollection()
		{
			_items = new List<T>();
		}

		/// <summary>
		/// Начало типа AsyncObservableCollection.
		/// </summary>
		/// <param name="list">The list.</param>
		public AsyncObservableCollection(IEnumerable<T> list)
		{
			_items = new List<T>(list);
		}

		/// <summary>
		/// Вызывается по событию CollectionChanged
		/// </summary>
		/// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
		protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			// When already on the captured context the event is raised inline, since a Send from
			// that thread would only add a hop.
			if (_synchronizationContext != null && _synchronizationContext == SynchronizationContext.Current)
			{
				RaiseCollectionChanged(e);
			}
			else
			{
				// Send blocks the caller until subscribers have run; without a captured context
				// the dispatcher helper is used instead.
				if (_synchronizationContext != null) _synchronizationContext.Send(RaiseCollectionChanged, e);
				else
					DispatcherHelper.CheckInvokeOnUI(() => RaiseCollectionChanged(e));
			}
		}

		/// <summary>
		/// Вызывается по событию PropertyChanged
		/// </summary>
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (_synchronizationContext != null && _synchronizationContext == SynchronizationContext.Current)
			{
				RaisePropertyChanged(e);
			}
			else
			{
				if (_synchronizationContext != null) _synchronizationContext.Send(RaisePropertyChanged, e);
				else
					DispatcherHelper.CheckInvokeOnUI(() => RaisePropertyChanged(e));
			}
		}

		#region IEnumerable Members

		/// <summary>
		/// Получить энумератор.
		/// </summary>
		/// <returns>IEnumerator<T></returns>
		public IEnumerator<T> GetEnumerator()
		{
			// The enumerator holds the lock until it is disposed, so a foreach blocks writers on
			// other threads for the whole loop.
			return new ThreadSafeEnumerator(_items.GetEnumerator(), _locker);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion

		#region ICollection<T> Members

		/// <summary>
		/// Добавить объект в коллекцию.
		/// </summary>
		/// <param name="item">Объект который будем добавлять.</param>
		public void Add(T item)
		{
			// The index is read inside the lock, at the current end of the list.
			InsertInternal(0, item, false, true);
		}

		/// <summary>
		/// Добавить в коллекцию асинхронно (обновление через диспчетчер UI).
		/// </summary>
		/// <param name="item">Объект который будем добавлять.</param>
		public void AddAsync(T item)
		{
			// The item is stored at once; only the notices are queued to the UI, so a subscriber
			// may see Count ahead of the events it has received.
			InsertInternal(0, item, true, true);
		}

		/// <summary>
		/// Очистить коллекцию.
		/// </summary>
		public void Clear()
		{
			// The lock covers only the change itself; notices are raised after it is released, so
			// subscribers reading the collection cannot deadlock on it.
			LockedAction(() =>
				{
					CheckReentrancy();
					_items.Clear();
				});

			OnPropertyChanged(new PropertyChangedEventArgs(CountString));
			OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		/// <summary>
		/// Содержит ли коллекция объект.
		/// </summary>
		/// <param name="item">Объект элемента, который проверяем на вхождение.</param>
		/// <returns>True - содержит элемент; False - не содержит.</returns>
		public bool Contains(T item)
		{
			// Contains, Count, IndexOf and the indexer getter read without taking the lock.
			return _items.Contains(item);
		}

		/// <summary>
		/// Скопировать в указанный массив элементы.
		/// </summary>
		/// <param name="array">Куда будем копировать.</param>
		/// <param name="arrayIndex">Номер элемента с которого будем начинать копировать.</param>
		public void CopyTo(T[] array, int arrayIndex)
		{
			LockedAction(() =>
				{
					_items.CopyTo(array, arrayIndex);
				});
		}

		/// <summary>
		/// Удалить объект из коллекции.
		/// </summary>
		/// <param name="item">Объект который будем удалять.</param>
		/// <returns>True - удачно; False - неудачно.</returns>
		public bool Remove(T item)
		{
			int index = -1;
			T removed = LockedAction(() =>
				{
					CheckReentrancy();
					index = _items.IndexOf(item);
					if (index < 0) return default(T);
					T tmpItem = _items[index];
					_items.RemoveAt(index);
					return tmpItem;
				});
			if (index < 0) return false;

			OnPropertyChanged(new PropertyChangedEventArgs(CountString));
			OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removed, index));
			return true;
		}

		#endregion

		#region IList<T> Members

		/// <summary>
		/// Размер списка.
		/// </summary>
		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>
		/// Только для чтения?
		/// </summary>
		public bool IsReadOnly
		{
			get { return _items.IsReadOnly; }
		}

		/// <summary>
		/// Определить позицию объекта в списке.
		/// </summary>
		/// <param name="item">Объект который ищем в списке.</param>
		/// <returns>Позиция элемента. Если такого элемента не существует -1.</returns>
		public int IndexOf(T item)
		{
			return _items.IndexOf(item);
		}

		/// <summary>
		/// Вставить объект в произвольное место в списке.
		/// </summary>
		/// <param name="index">Позиция куда вставить объект</param>
		/// <param name="item">Объект который вставляем</param>
		public void Insert(int index, T item)
		{
			InsertInternal(index, item);
		}

		private void InsertInternal(int index, T item, bool isAsync = false, bool append = false)
		{
			LockedAction(() =>
				{
					CheckReentrancy();
					if (append) index = _items.Count;
					_items.Insert(index, item);
				});

			// Index and item are captured now, so a queued notice reports the position at insert
			// time even if the list changes first.
			var insertCheckingAct = new Action(() => RaiseInsertOnPropertyChanged(index, item));

			if (isAsync) DispatcherHelper.CheckBeginInvokeOnUI(insertCheckingAct);
			else
			{
				RaiseInsertOnPropertyChanged(index, item);
			}
		}

		private void RaiseInsertOnPropertyChanged(int index, T item)
		{
			OnPropertyChanged(new PropertyChangedEventArgs(CountString));
			OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
		}

		/// <summary>
		/// Удалить объект из определённой позиции.
		/// </summary>
		/// <param name="index">Позиция объекта который нужно удалить.</param>
		public void RemoveAt(int index)
		{
			T item = LockedAction(() =>
				{
					CheckReentrancy();
					// Reading through the indexer keeps the removed item for the Remove notice,
					// which needs both the item and its old index.
					T tmpItem = this[index];
					_items.RemoveAt(index);
					return tmpItem;
				});

			OnPropertyChanged(new PropertyChangedEventArgs(CountString));
			OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
		}

		/// <summary>
		/// Move item at old index to new index.
		/// </summary>
		public void Move(int oldIndex, int newIndex)
		{
			// One RemoveAt plus Insert inside a single lock; for example, moving from 0 to 2 in
			// [a,b,c] gives [b,c,a].
			T item = LockedAction(() =>
				{
					CheckReentrancy();
					T tmpItem = this[oldIndex];
					_items.RemoveAt(oldIndex);
					_items.Insert(newIndex, tmpItem);
					return tmpItem;
				});

			// Count is unchanged by a move, so only the indexer notice is raised.
			OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
		}

		#region Locked Methods

		private void LockedAction(Action action)
		{
			// Waits at most DeadlockDetectTimeout (1000 ms); on timeout it logs and throws rather
			// than blocking forever.
			if (!Monitor.TryEnter(_locker, DeadlockDetectTimeout))
			{
				Logger.Error(Resources.DeadlockException);
				throw new AsyncObservableCollectionDeadlockException();
			}

			try
			{
				action.Invoke();
			}
			finally
			{
				Monitor.Exit(_locker);
			}
		}

		private TResult LockedAction<TResult>(Func<TResult> action)
		{
			if (!Monitor.TryEnter(_locker, DeadlockDetectTimeout))
			{
				Logger.Error(Resources.DeadlockException);
				throw new AsyncObservableCollectionDeadlockException();
			}

			try
			{
				return action.Invoke();
			}
			finally
			{
				Monitor.Exit(_locker);
			}
		}

		#endregion

		/// <summary>
		/// Получить или задать элемент по индексу.
		/// </summary>
		public T this[int index]
		{
			get { return _items[index]; }
			set
			{
				T oldItem = LockedAction(() =>
					{
						CheckReentrancy();
						T tmpItem = _items[index];
						_items[index] = value;
						return tmpItem;
					});

				OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
			}
		}

		#endregion

		#region AddRange, ReplaceRange, RemoveRange

		/// <summary>
		/// Добавление диапазона.
		/// </summary>
		/// <param name="collection">Коллекция с которой идет синхронизация.</param>
		public void AddRange(IEnumerable<T> collection)
		{
			ProcessRange(collection, ProcessRangeAction.Add);
		}

		/// <summary>
		/// Заменить диапазон.
		/// </summary>
		/// <param name="collection">Коллекция с которой идет синхронизация.</param>
		public void ReplaceRange(IEnumerable<T> collection)
		{
			ProcessRange(collection, ProcessRangeAction.Replace);
		}

		/// <summary>
		/// Удалить диапазон.
		/// </summary>
		/// <param name="collection">Коллекция с которой идет синхронизация.</param>		
		public void RemoveRange(IEnumerable<T> collection)
		{
			ProcessRange(collection, ProcessRangeAction.Remove);
		}

		#endregion

		#region Sort

		/// <summary>
		/// Метод сортировки.
		/// </summary>
		public void Sort()
		{
			// Sorting works on a copy and then replaces the whole content, so subscribers get one
			// Reset instead of many Moves.
			List<T> sorted = _items.ToList();
			sorted.Sort();
			ReplaceRange(sorted);
		}

		/// <summary>
		/// Метод сортировки.
		/// </summary>
		/// <param name="comparer">Обект сравнения.</param>
		public void Sort(IComparer<T> comparer)
		{
			List<T> sorted = _items.ToList();
			sorted.Sort(comparer);
			ReplaceRange(sorted);
		}

		/// <summary>
		/// Метод сортировки.
		/// </summary>
		/// <param name="index">Номер.</param>
		/// <param name="count">Кол-во.</param>
		/// <param name="comparer">Обект сравнения.</param>
		public void Sort(int index, int count, IComparer<T> comparer)
		{
			List<T> sorted = _items.ToList();
			sorted.Sort(index, count, comparer);
			ReplaceRange(sorted);
		}

		/// <summary>
		/// Метод сортировки.
		/// </summary>
		/// <param name="comparison">Обект сравнения.</param>
		public void Sort(Comparison<T> comparison)
		{
			List<T> sorted = _items.ToList();
			sorted.Sort(comparison);
			ReplaceRange(sorted);
		}

		#endregion

		/// <summary>
		/// Method for work with collections.
		/// </summary>
		/// <param name="collection">The collection with which we work.</param>
		/// <param name="action">Refinement of the collection - elements Add, Clear, Replace.</param>
		protected virtual void ProcessRange(IEnumerable<T> collection, ProcessRangeAction action)
		{
			LockedAction(() =>
				{
					CheckReentrancy();

					if (collection == null)
						throw new ArgumentNullException("collection");

					// A list argument is used as is; any other sequence is materialized once so it
					// is enumerated only a single time.
					var newItems = (collection as IList<T>) ?? collection.ToList();

					// An empty input changes nothing for Add and Remove; Replace with nothing still
					// clears. Count, Item[] and Reset notices are raised either way.
					if (newItems.Count == 0 && action != ProcessRangeAction.Replace)
						return;

					if (action == ProcessRangeAction.Replace)
						_items.Clear();

					foreach (T item in newItems)
					{
						if (action == ProcessRangeAction.Remove)
						{
							// Remove drops only the first match per entry, so a duplicated value
							// must appear twice in the input to remove both.
							_items.Remove(item);
							continue;
						}

						_items.Add(item);
					}
				});

			OnPropertyChanged(new PropertyChangedEventArgs(CountString));
			OnPropertyChanged(new PropertyChangedEventArgs(IndexerName));
			// Range changes are reported as a single Reset rather than per-item Add or Remove
			// events.
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		#region Event Members

		/// <summary>
		/// Occurs when collection is changed.
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Occurs when property is changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		private void RaiseCollectionChanged(object e)
		{
			NotifyCollectionChangedEventHandler tmpChangedEvent = CollectionChanged;
			if (tmpChangedEvent != null)
				using (BlockReentrancy()) tmpChangedEvent(this, (NotifyCollectionChangedEventArgs)e);
		}

		private void RaisePropertyChanged(object e)
		{
			PropertyChangedEventHandler tmpChangedEvent = PropertyChanged;
			if (tmpChangedEvent != null) tmpChangedEvent(this, (PropertyChangedEventArgs)e);
		}

		#endregion

		#region Reentrancy Logic

		/// <summary>
		/// Блокировка переадресации синхронизации. Если блокешь ничего не выполняет.
		/// </summary>
		protected IDisposable BlockReentrancy()
		{
			_monitor.Enter();
			return _monitor;
		}

		/// <summary>
		/// For use with BlockReentrancy(), Get whether the monitor is busy.
		/// </summary>
		protected void CheckReentrancy()
		{
			// Changes from a handler are refused only while more than one handler is subscribed;
			// with a single subscriber they are allowed.
			if (_monitor.Busy && CollectionChanged != null && CollectionChanged.GetInvocationList().Length > 1)
				throw new InvalidOperationException("ObservableCollectionReentrancyNotAllowed");
		}

		/// <summary>
		/// A counter rather than a flag, so nested BlockReentrancy scopes stay busy until the
		/// outermost one is disposed.
		/// </summary>
		private class SimpleMonitor : IDisposable
		{
			private int _busyCount;

			public void Enter()
			{
				++_busyCount;
			}

			public void Dispose()
			{
				--_busyCount;
			}

			public bool Busy
			{
				get { return _busyCount > 0; }
			}
		}

		#endregion

		/// <summary>
		/// Освобождение ресурсов от объектов.
		/// </summary>
		public void Dispose()
		{
			// After Dispose, _items is null and any further call throws.
			_items.Clear();
			_items = null;
			if (_monitor != null) _monitor.Dispose();
		}

		private class ThreadSafeEnumerator : IEnumerator<T>
		{
			private readonly IEnumerator<T> _inner;
			private readonly object _lock;

			public ThreadSafeEnumerator(IEnumerator<T> inner, object lockObject)
			{
				_inner = inner;
				_lock = lockObject;
				// The lock is taken in the constructor and released only in Dispose, so an
				// enumerator must always be disposed or writers wait until the timeout.
				Monitor.Enter(_lock);
			}

			public void Dispose()
			{
				Monitor.Exit(_lock);
			}

			public bool MoveNext()
			{
				return _inner.MoveNext();
			}

			public void Reset()
			{
				_inner.Reset();
			}

			public T Current
			{
				get { return _inner.Current; }
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}
		}

		#region Nested type: ProcessRangeAction

		/// <summary>
		/// The action that needs to be taken on collections.
		/// </summary>
		protected enum ProcessRangeAction
		{
			Add,
			Replace,
			Remove
		}

		#endregion
	}
}
