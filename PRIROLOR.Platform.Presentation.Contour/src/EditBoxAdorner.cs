/*
 * Shows an in-place text editor over a given rectangle of an element, hosted in that element's
 * adorner layer. EnsureAdornerExist adds one only when none is present; the constructor builds a
 * Canvas holding a bordered IntermediateTextBox whose text is two-way bound to the adorner's Text
 * property and checked by a rule wrapping the caller's ValidateContext. When the box loads it is
 * focused with all text selected, either at once or after RotateAngle animates from startAngle to
 * 0. A close key validates the text, reports it through AcceptContext and removes the adorner;
 * losing keyboard focus also removes it, and removal disposes it.
 */
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace PRIROLOR.Platform.Presentation.Contour
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.Linq;
  using System.Windows;
  using System.Windows.Media.Animation;

  internal sealed class EditBoxAdorner : Adorner, IDisposable
  {
    private readonly VisualCollection visualChildren;
    private readonly object userObject;

    /// <summary>
    /// Not readonly because Dispose sets it to null, so a close key handled after disposal no
    /// longer reaches the callback.
    /// </summary>
    private AcceptContext acceptContext;
    private bool disposed;

    /// <summary>
    /// Placement and size of the editor, in the adorned element's coordinates; used by measure,
    /// arrange and as the rotation centre.
    /// </summary>
    private readonly Rect rect = Rect.Empty;
    /// <summary>
    /// NaN or 0 means the editor appears without the entry rotation.
    /// </summary>
    private readonly double startAngle = Double.NaN;

    private EditBoxAdorner(UIElement adornedElement, string text, Rect rect, Brush background, Brush foreground, double startAngle, int maxLength, object userObject, ValidateContext validateContext, AcceptContext acceptContext)
      : base(adornedElement)
    {
      visualChildren = new VisualCollection(this);
      this.acceptContext = acceptContext;

      this.rect = rect;
      this.userObject = userObject;
      this.startAngle = startAngle;

      // Set before the binding exists, so the text box takes this initial value when the two-way
      // binding is attached.
      this.Text = text;

      Canvas root = new Canvas();

      IntermediateTextBox editBox = new IntermediateTextBox();

      // Настраиваем привязку для текста
      Binding textBinding = new Binding("Text")
      {
        Source = this,
        Mode = BindingMode.TwoWay,
        ValidatesOnDataErrors = true,
        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
      };

      // Добавляем ValidationRule через обёртку
      textBinding.ValidationRules.Add(new ValidationRuleWrapper(validateContext, userObject));

      AutomationProperties.SetAutomationId(editBox, "EditBoxPopup");
      editBox.SetBinding(TextBox.TextProperty, textBinding);
      
      editBox.TextWrapping = TextWrapping.NoWrap;
      editBox.Foreground = foreground;
      editBox.Background = background;
      // Focus visual, inner border and context menu are removed so only the outer one-pixel Border
      // frames the box.
      editBox.FocusVisualStyle = null;
      editBox.BorderBrush = null;
      editBox.BorderThickness = new Thickness(0);
      editBox.MaxLength = maxLength;
      editBox.ContextMenu = null;
      // CloseKeyPressed ends the edit; Loaded decides between animating in and focusing at once.
      editBox.CloseKeyPressed += new IntermediateTextBox.CloseKeyPressedEventHandler(OnTextBoxCloseKeyPressed);
      editBox.Loaded += new RoutedEventHandler(OnTextBoxLoaded);

      Border border = new Border();
      // Uses the "selectionBrush" resource when it can be found, otherwise black.
      border.BorderBrush = LocalResource.TryFind<Brush>("selectionBrush", out Brush selectionBorderBrush) ? selectionBorderBrush : Brushes.Black;
      border.BorderThickness = new Thickness(1);
      border.Child = editBox;

      root.Children.Add(border);

      visualChildren.Add(root);
    }

    public static DependencyProperty RotateAngleProperty = DependencyProperty.Register("RotateAngle", typeof(double), typeof(EditBoxAdorner),
      new PropertyMetadata(0.0, OnRotationAngleChanged));
    public double RotateAngle
    {
      get { return (double)this.GetValue(RotateAngleProperty); }
      set { this.SetValue(RotateAngleProperty, value); }
    }
    /// <summary>
    /// Runs on every animation tick. For startAngle 90 the values fall from 90 toward 0 over 200
    /// ms, each one applied to the border's RotateTransform; only the value 0 moves focus into the
    /// box.
    /// </summary>
    private static void OnRotationAngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (d is not EditBoxAdorner adorner)
        return;
      if (e.NewValue == null)
        return;
      if (e.NewValue.GetType() != typeof(double))
        return;
      var angle = (double)e.NewValue;
      adorner.OnAnimatedRotation(angle);
      if (angle == 0)
        adorner.OnAnimatedRotationFinished();
    }



    public static DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditBoxAdorner), new PropertyMetadata(string.Empty));
    public string Text
    {
      get { return (string)this.GetValue(TextProperty); }
      set { this.SetValue(TextProperty, value); }
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);

      // Focus leaving the editor removes it without calling acceptContext, so clicking elsewhere
      // discards the edit.
      if (e.Property.Name == "IsKeyboardFocusWithin")
      {
        DebugSettings.Trace(String.Format("EditBoxAdorner.IsKeyboardFocusWithin changed to {0}", IsKeyboardFocusWithin));
        if (!IsKeyboardFocusWithin)
        {
          EditBoxAdorner.RemoveAdorner(AdornedElement);
        }
      }
    }

    /// <summary>
    /// Validity is computed here by calling the first binding rule directly rather than reading the
    /// binding's error state; it stays false when there is no binding or that rule is not a
    /// ValidationRuleWrapper. The event's AcceptContext value is passed on unchanged.
    /// </summary>
    private void OnTextBoxCloseKeyPressed(object sender, CloseKeyPressedEventArgs e)
    {
      if (sender is not TextBox textBox)
        return;
      if (acceptContext != null)
      {
        // Проверяем валидность перед вызовом acceptContext
        bool isValid = false;
        if (BindingOperations.GetBinding(textBox, TextBox.TextProperty) is Binding binding)
        {
          var validationRule = binding.ValidationRules.FirstOrDefault() as ValidationRuleWrapper;
          if (validationRule != null)
          {
            isValid = validationRule.Validate(textBox.Text, CultureInfo.CurrentCulture).IsValid;
          }
        }
        acceptContext(textBox.Text, userObject, CultureInfo.CurrentCulture, isValid, e.AcceptContext);
      }
      // The adorner is removed even when no acceptContext was supplied.
      EditBoxAdorner.RemoveAdorner(AdornedElement);
    }

    private void OnTextBoxLoaded(object sender, RoutedEventArgs e)
    {
      if (sender is not TextBox tb)
        return;

      // Unsubscribed at once because Loaded can fire again, which would restart the animation or
      // reselect the text.
      tb.Loaded -= new RoutedEventHandler(OnTextBoxLoaded);

      if (!double.IsNaN(startAngle) && startAngle != 0)
      {
        // Animate
        TimeSpan duration = TimeSpan.FromMilliseconds(200);
        // FillBehavior.Stop returns RotateAngle to its base value 0 once the animation ends, and 0
        // is also the last animated value.
        DoubleAnimation rotateDoubleAnimation = new DoubleAnimation( startAngle, 0.0, new Duration(duration), FillBehavior.Stop);
        rotateDoubleAnimation.AutoReverse = false;
        // Starting animation
        this.BeginAnimation(RotateAngleProperty, rotateDoubleAnimation);
        FrameworkElement rotationElement = this.GetRotationElement();
        if (rotationElement != null)
          rotationElement.LayoutTransform = new RotateTransform(startAngle, rect.Left + rect.Width / 2.0, rect.Top + rect.Height / 2.0);
      }
      else
      {
        GetFocusElement()?.Focus();
        GetTextBox()?.SelectAll();
      }
    }

    private void OnAnimatedRotation(double angle)
    {
      // Does nothing unless the RotateTransform created in OnTextBoxLoaded is present, so it only
      // affects the animated path.
      if (GetRotationElement() is FrameworkElement el && el.LayoutTransform is RotateTransform rt)
        rt.Angle = angle;
    }

    private void OnAnimatedRotationFinished()
    {
      GetFocusElement()?.Focus();
      GetTextBox()?.SelectAll();
    }

    protected override Size MeasureOverride(Size constraint)
    {
      // Ignores the constraint; the adorner always asks for the rect's size.
      return rect.Size;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      UIElement element = GetElement();
      if (element != null)
      {
        // The root Canvas is placed at the rect's top-left corner with the size given by arrange.
        Rect position = new Rect(rect.Left, rect.Top, finalSize.Width, finalSize.Height);
        element.Arrange(position);
      }

      return rect.Size;
    }

    [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Reviewed.")]
    protected override int VisualChildrenCount
    {
      get { return visualChildren.Count; }
    }

    [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Reviewed.")]
    protected override Visual GetVisualChild(int index)
    {
      if (visualChildren.Count <= 0)
        return null;

      return visualChildren[index];
    }

    private UIElement GetElement()
    {
      if (visualChildren == null || visualChildren.Count <= 0)
        return null;

      // The only visual child is the root Canvas added by the constructor.
      return visualChildren[0] as UIElement;
    }

    private FrameworkElement GetRotationElement()
    {
      // The Border wrapping the text box is the element that rotates.
      return VisualFinder.FindFirstVisualChildOfType<Border>(this.GetElement());
    }

    private UIElement GetFocusElement()
    {
      return this.GetTextBox();
    }

    private IntermediateTextBox GetTextBox()
    {
      return VisualFinder.FindFirstVisualChildOfType<IntermediateTextBox>(this.GetElement());
    }

    /// <summary>
    /// Does nothing for a null element or when an EditBoxAdorner already exists on it; if the
    /// element has no adorner layer, the new adorner is created but never shown.
    /// </summary>
    public static void EnsureAdornerExist(UIElement element, string text, Rect rect, Brush background, Brush foreground, double startAngle, int maxLenght, object userObject, ValidateContext validateContext, AcceptContext acceptContext)
    {
      if (element == null)
        return;

      if (AdornerExist(element))
        return;

      EditBoxAdorner editBoxAdorner = new EditBoxAdorner(element, text, rect, background, foreground, startAngle, maxLenght, userObject, validateContext, acceptContext);
      AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(element);
      adornerLayer?.Add(editBoxAdorner);
    }

    public static bool AdornerExist(UIElement element)
    {
      EditBoxAdorner[] adorners = AdornerHelper.GetAdorner<EditBoxAdorner>(element);
      if (adorners == null)
        return false;

      return adorners.Any();
    }

    /// <summary>
    /// Removes every EditBoxAdorner on the element and disposes each; returns true when at least
    /// one was found and the adorner layer exists, and false for a null element, no adorners or no
    /// layer.
    /// </summary>
    public static bool RemoveAdorner(UIElement element)
    {
      if (element == null)
        return false;

      EditBoxAdorner[] adorners = AdornerHelper.GetAdorner<EditBoxAdorner>(element);
      if (adorners == null)
        return false;

      if (!adorners.Any())
        return false;

      AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(element);
      if (adornerLayer == null)
        return false;

      var firstAdorner = adorners.FirstOrDefault();
      foreach (var adorner in adorners)
      {
        adornerLayer.Remove(adorner);
        if (adorner is IDisposable disposable)
        {
          disposable.Dispose();
        }
      }

      return firstAdorner != null;
    }

    /// <summary>
    /// Called from RemoveAdorner after the adorner has left the layer; detaches the close-key
    /// handler and clears the binding's validation rules before disposing the text box when it
    /// implements IDisposable.
    /// </summary>
    public void Dispose()
    {
      if (disposed)
        return;

      this.acceptContext = null;

      IntermediateTextBox editBox = this.GetTextBox();
      if (editBox != null)
      {
        editBox.CloseKeyPressed -= new IntermediateTextBox.CloseKeyPressedEventHandler(OnTextBoxCloseKeyPressed);
        Binding textBinding = BindingOperations.GetBinding(editBox, TextBox.TextProperty);
        if (textBinding != null)
        {
          textBinding.ValidationRules.Clear();
        }
      }
      (editBox as IDisposable)?.Dispose();
    }

    /// <summary>
    /// Adapts the ValidateContext delegate to a WPF ValidationRule; the binding runs it on every
    /// keystroke because of the PropertyChanged trigger, and OnTextBoxCloseKeyPressed calls it once
    /// more on close.
    /// </summary>
    private class ValidationRuleWrapper : ValidationRule
    {
      private readonly ValidateContext validateContext;
      private readonly object userObject;

      public ValidationRuleWrapper(ValidateContext validateContext, object userObject)
      {
        this.validateContext = validateContext;
        this.userObject = userObject;
      }

      /// <summary>
      /// A missing delegate, a null value or a non-string value counts as invalid. The delegate
      /// receives CultureInfo.CurrentCulture, not the cultureInfo argument, and no error content is
      /// returned.
      /// </summary>
      public override ValidationResult Validate(object value, CultureInfo cultureInfo)
      {
        if (validateContext == null)
          return new ValidationResult(false, null);

        if (value == null)
          return new ValidationResult(false, null);

        if (value.GetType() != typeof(string))
          return new ValidationResult(false, null);

        return new ValidationResult(validateContext((string)value, this.userObject, CultureInfo.CurrentCulture), null);
      }
    }
  }
}
