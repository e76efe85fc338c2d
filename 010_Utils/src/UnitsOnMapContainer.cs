using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A collection Container that holds only live objects, to be used by the AutoBattle mechanism.
/// </summary>
public class UnitsOnMapContainer : ICollection
{
	/// <summary>
	/// The wrapped list of units.
	/// </summary>
	private IList<Unit> objects;

	/// <summary>
	/// Creates a new collection container which can contain only live objects, to be used by the AutoBattle mechanism. Wraps the given array list.
	/// </summary>
	/// <param name="array">The array to be wrapped in the container.</param>
	public UnitsOnMapContainer(IList<Unit> array)
	{
		// The list is wrapped, not copied, so later changes to it show up in enumeration and in
		// Count.
		objects = array;		
	}
	
	/// <summary>
	/// Gets the enumerator.
	/// </summary>
	/// <returns>A new Enumerator for the container.</returns>
	public IEnumerator GetEnumerator()
	{
		// Each call starts a separate enumerator before the first element.
		return new UnitsOnMapEnumerator(objects);
	}
	
	/// <summary>
	/// A class to represent an enumerator for the UnitsOnMapContainer class
	/// </summary>
	public class UnitsOnMapEnumerator : IEnumerator
	{
		/// <summary>
		/// The wrapped list of units.
		/// </summary>
		private readonly IList<Unit> objects;

		/// <summary>
		/// The current position in the list.
		/// </summary>
		private int position;

		/// <summary>
		/// Creates a new enumerator for a given array list.
		/// </summary>
		/// <param name="array">The array to be wrapped in the enumerator.</param>
		public UnitsOnMapEnumerator(IList<Unit> array)
		{
			objects = array;
			// -1 means before the first element. Current is only valid after MoveNext has returned
			// true.
			position = -1;
		}
		
		/// <summary>
		/// Gets the current element in the enumerator.
		/// </summary>
		/// <returns>The current Object in line.</returns>
		object IEnumerator.Current
		{
			get
			{
				try
				{
					return objects[position];
				}
				catch (IndexOutOfRangeException)
				{
					throw new InvalidOperationException("UnitsOnMapEnumerator: out of bounds");
				}
			}
		}
		
		/// <summary>
		/// Moves to the next element in the array.
		/// </summary>
		/// <returns><c>true</c>, if next was moved, <c>false</c> otherwise.</returns>
		public bool MoveNext()
		{
			// Null entries are skipped. With [a, null, c] the calls stop at positions 0 and 2,
			// then position reaches 3 and MoveNext returns false.
			do {
				++position;
			}
			while(position < objects.Count && objects[position] == null);
			
			return (position < objects.Count); // If position is Count, there is no next object
		}
		
		/// <summary>
		/// Resets the enumerator to the before-obects position.
		/// </summary>
		public void Reset()
		{
			position = -1;
		}
	}
	
	/// <summary>
	/// Gets the size of the collection.
	/// </summary>
	/// <value>The size of the collection.</value>
	public int Count
	{
		get
		{
			// Null entries are counted too, so Count can exceed the number of units enumerated.
			return objects.Count;
		}
	}

	public bool IsSynchronized { get { return false; } }
	public object SyncRoot { get { return null; } }
	/// <summary>
	/// The target array must be a Unit[].
	/// </summary>
	public void CopyTo(Array array, int index) { objects.CopyTo(array as Unit[], index); }
}
