using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Данные о целочисленном диапазоне с включёнными началом и концом.
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplay}")]
	public struct RangeInt32 : IEnumerable<Int32>
	{
		#region Fields

		private Int32 start;
		private Int32 stop;
		#endregion

		#region ctor

		/// <summary>
		/// Инициализация целочисленного диапазона.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="stop"></param>
		public RangeInt32( Int32 start, Int32 stop )
		{
			// Ends are inclusive and unordered; Length is stop - start + 1, so (3, 5) has length 3
			// and (5, 5) length 1.
			this.start = start;
			this.stop = stop;
		}

		#endregion

		#region Base properties

		/// <summary>
		/// Получить длину данного диапазона.
		/// </summary>
		public Int32 Length { get { return stop - start + 1; } }

		#endregion

		#region Extend properties

		/// <summary>
		/// Получить объект данных о диапазоне определяющих только точную точку.
		/// </summary>
		public static RangeInt32 Zero { get { return new RangeInt32( 0, 0 ); } }

		/// <summary>
		/// Получить объект данных о пустом (не заданном) диапазоне.
		/// </summary>
		public static RangeInt32 Empty { get { return new RangeInt32( -1, -1 ); } }

		/// <summary>
		/// Получить/Задать начальное значение диапазона.
		/// </summary>
		public Int32 Start
		{
			get { return start; }
			// Setters mutate the struct, so assigning through a copy, such as a value read from a
			// property, leaves the original unchanged; the hash also changes with the ends.
			set { start = value; }
		}

		/// <summary>
		/// Поллучить/Задать конечное значение диапазона.
		/// </summary>
		public Int32 Stop
		{
			get { return stop; }
			set { stop = value; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Возвращает значение, указывающее вхождение значения index в данный диапазон.
		/// </summary>
		/// <param name="index">Индекс значения вхождение которого необходимо проверить.</param>
		/// <returns></returns>
		public Boolean Inclose( Int32 index )
		{
			// Both ends are inclusive; Empty is not special-cased, so Inclose(-1) is true for it.
			return index >= start && index <= stop;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Получить строковое описание диапазона.
		/// </summary>
		/// <returns></returns>
		private string DebuggerDisplay
		{
			get { return String.Format( "RangeInt32({0} - {1} ({2}))", start, stop, Length ); }
		}

		/// <summary>
		/// Возвращает строку данных о диапазоне.
		/// </summary>
		/// <returns></returns>
		public override String ToString()
		{
			return DebuggerDisplay;
		}

		/// <summary>
		/// Сравнивает данный диапазон с указанным объектом.
		/// </summary>
		/// <returns></returns>
		public override bool Equals( object obj )
		{
			return (obj is RangeInt32) && this == (RangeInt32)obj;
		}

		/// <summary>
		/// Возвращает состояние данных о хэш - состояние данных о диапазоне.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// XOR makes swapped ends collide and hashes every single-point range, including Zero
			// and Empty, to 0.
			return start.GetHashCode() ^ stop.GetHashCode();
		}

		#endregion

		#region Static operators

		/// <summary>
		/// Сравнивает равенство двух диапазонов.
		/// </summary>
		/// <param name="x">Левый операнд сравнения.</param>
		/// <param name="y">Правый операнд сравнения.</param>
		/// <returns>Возвращает <see langword="true"/>, если операнды равны,
		///	иначе возвращает <see langword="false"/>.</returns>
		public static Boolean operator ==( RangeInt32 x, RangeInt32 y ) { return x.Start == y.Start && x.Stop == y.Stop; }

		/// <summary>
		/// Сравнивает неравенство двух диапазонов.
		/// </summary>
		/// <param name="x">Левый операнд сравнения.</param>
		/// <param name="y">Правый операнд сравнения.</param>
		/// <returns>Возвращает <see langword="true"/>, если операнды не равны,
		///	иначе возвращает <see langword="false"/>.</returns>
		public static Boolean operator !=( RangeInt32 x, RangeInt32 y ) { return !(x == y); }

		/// <summary>
		/// Возвращает значение, указывающее является ли данных диапазон пустым (не задан).
		/// </summary>
		/// <param name="range"></param>
		/// <returns></returns>
		public static Boolean IsEmpty( RangeInt32 range ) { return range == Empty; }

		#endregion

		#region Implements IEnumerable<Int32>, IEnumerable

		IEnumerator<int> IEnumerable<int>.GetEnumerator()
		{
			// Empty's inclusive length is 1, so without this check enumerating it would yield -1.
			if( IsEmpty( this ) )
				return ((IEnumerable<Int32>)new Int32[ 0 ]).GetEnumerator();

			// Enumerable.Range throws ArgumentOutOfRangeException when Length is negative, e.g.
			// (5, 3) gives -1, or when the run passes Int32.MaxValue; (4, 3) gives 0 and yields
			// nothing.
			return Enumerable.Range( Start, Length ).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<Int32>)this).GetEnumerator();
		}

		#endregion
	}
}
