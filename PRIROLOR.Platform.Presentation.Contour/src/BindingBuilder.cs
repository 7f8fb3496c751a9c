/*
 * Builds WPF Binding objects from a path, a source object and optional converter settings, and
 * strips every binding from a target. The OneWay and TwoWay shortcuts all funnel into Create,
 * passing null for converter arguments they don't take, so a change to Create reaches every
 * overload.
 */
using System.Windows;
using System.Windows.Data;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public static class BindingBuilder
	{
		public static Binding Create(string path, object source, IValueConverter converter, object converterParameter, BindingMode bindingMode)
		{
			return new Binding(path) {Mode = bindingMode, Source = source, Converter = converter, ConverterParameter = converterParameter};
		}

		public static Binding CreateOneWay(string path, object source, IValueConverter converter, object converterParameter)
		{
			return Create(path, source, converter, converterParameter, BindingMode.OneWay);
		}

		public static Binding CreateOneWay(string path, object source, IValueConverter converter)
		{
			return CreateOneWay(path, source, converter, null);
		}

		public static Binding CreateOneWay(string path, object source)
		{
			return CreateOneWay(path, source, null, null);
		}

		public static Binding CreateTwoWay(string path, object source)
		{
			return Create(path, source, null, null, BindingMode.TwoWay);
		}

		/// <summary>
		/// Does nothing for a null target; otherwise removes all bindings set on it through
		/// BindingOperations.
		/// </summary>
		public static void Clear(DependencyObject target)
		{
			if (target == null)
			{
				return;
			}

			BindingOperations.ClearAllBindings(target);
		}
	}
}
