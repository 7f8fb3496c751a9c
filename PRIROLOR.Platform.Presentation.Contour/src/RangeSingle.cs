using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Данные о диапазоне с точными вещественными значениями начала и конца.
	/// </summary>
	[DebuggerDisplay("{DebuggerDisplay}")]
	[StructLayout(LayoutKind.Sequential)]
	public struct RangeSingle
	{
		#region Фields

		private readonly Single start;
		private readonly Single stop;

		#endregion

		#region ctor

		/// <summary>
		/// Инициализация диапазона с точными вещественными значениями.
		/// </summary>
		/// <param name="start"></param>
		/// <param name="stop"></param>
		public RangeSingle( Single start, Single stop )
		{
			this.start = start;
			this.stop = stop;
		}

		#endregion

		#region Base properties

		/// <summary>
		/// Получить длину диапазона.
		/// </summary>
		public Single Length { get { return stop - start; } }

		/// <summary>
		/// Получить массив чисел диапазона.
		/// </summary>
		/// <returns></returns>
		public Single[] ToArray()
		{
			// Holds only the two ends, never the values between them.
			return new Single[] { start, stop };
		}

		#endregion

		#region Extend properties

		/// <summary>
		/// Поулчить объект данных о диапазоне определяющих только точную точку.
		/// </summary>
		public static RangeSingle Empty { get { return new RangeSingle( 0.0f, 0.0f ); } }

		/// <summary>
		/// Получить объект данных о диапазоне определяющих точный отрезок.
		/// </summary>
		public static RangeSingle Entity { get { return new RangeSingle( 0.0f, 1.0f ); } }

		/// <summary>
		/// Возвращает значение, указывающее на отсутствие данных в диапазоне (число является не числом).
		/// </summary>
		public Boolean IsEmpty
		{
			get
			{
				// Any end failing IsNumber makes the range empty before the equality test below is
				// reached.
				if( !start.IsNumber() ) return true;
				if( !stop.IsNumber() ) return true;

				// Only the exact point (0, 0) counts; a zero-length range elsewhere, such as (2,
				// 2), is not empty.
				return this == Empty;
			}
		}

		/// <summary>
		/// Возвращает значение, указывающее на то, что данный объект определяет единичный диапазон.
		/// </summary>
		public Boolean IsEntity
		{
			// True only for exactly (0, 1).
			get { return this == Entity; }
		}

		/// <summary>
		/// Получить начальное значение диапазона.
		/// </summary>
		public Single Start { get { return start; } }

		/// <summary>
		/// Получить конечное значение диапазона.
		/// </summary>
		public Single Stop { get { return stop; } }

		#endregion

		#region Overrides

		/// <summary>
		/// Получить строковое описание диапазона.
		/// </summary>
		/// <returns></returns>
		private string DebuggerDisplay
		{
			get { return String.Format( "RangeSingle({0} - {1} ({2}))", start, stop, Length ); }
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
			// Float equality applies: a range with a NaN end is not equal even to itself, and 0
			// equals -0.
			return (obj is RangeSingle) && this == (RangeSingle)obj;
		}

		/// <summary>
		/// Возвращает состояние данных о хэш - состояние данных о диапазоне.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// XOR makes swapped ends collide, (2, 5) and (5, 2), and hashes every point range such
			// as (4, 4) to 0.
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
		public static Boolean operator ==( RangeSingle x, RangeSingle y ) { return x.Start == y.Start && x.Stop == y.Stop; }

		/// <summary>
		/// Сравнивает неравенство двух диапазонов.
		/// </summary>
		/// <param name="x">Левый операнд сравнения.</param>
		/// <param name="y">Правый операнд сравнения.</param>
		/// <returns>Возвращает <see langword="true"/>, если операнды не равны,
		///	иначе возвращает <see langword="false"/>.</returns>
		public static Boolean operator !=( RangeSingle x, RangeSingle y ) { return !(x == y); }

		#endregion
	}
}
