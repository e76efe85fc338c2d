using System.Collections.Generic;

namespace Utils
{
	/// <summary>
	/// Pool of plain objects: Get hands out a returned object (last returned first) or a new one
	/// when the pool is empty; PutBack returns one and ignores null.
	/// </summary>
	public class GenericNullableObjectsPool<T> where T : class, new()
	{
		private readonly Stack<T> free = new Stack<T>();

		public GenericNullableObjectsPool() : this(0)
		{
		}

		/// <summary>
		/// Creates initialSize objects up front.
		/// </summary>
		public GenericNullableObjectsPool(int initialSize)
		{
			for (int i = 0; i < initialSize; i++)
				free.Push(new T());
		}

		public T Get()
		{
			return free.Count > 0 ? free.Pop() : new T();
		}

		public void PutBack(T obj)
		{
			if (obj != null)
				free.Push(obj);
		}
	}
}
