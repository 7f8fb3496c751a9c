using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.Sheets.MU
{
   /// <summary>
   /// Helpers shared by plain ComboBoxes and the muSelectionInput and muRangeControl controls.
   /// Items are matched by their ToString() text, so the display text of an item is its identity
   /// here.
   /// </summary>
   internal class cbxHelper
   {
      /// <summary>
      /// Localized placeholder entry meaning "nothing chosen". Other methods find it by comparing
      /// text, so it must not equal the text of any real item.
      /// </summary>
      internal static string SELECT { get { return Properties.Resources.IDS_Select; } }

      /// <summary>
      /// Leaves the box holding only the placeholder, with it selected, so SelectedItem is never
      /// null afterwards.
      /// </summary>
      internal static void ClearComboBoxItems(ComboBox cbx)
      {
         cbx.Items.Clear();
         cbx.Items.Add(SELECT);
         cbx.SelectedIndex = 0;
      }

      /// <summary>
      /// Selects the first item whose text equals the placeholder. If there is none, it selects
      /// index 0. With no items, the selection is left unchanged.
      /// </summary>
      internal static void ResetComboBoxIndex(muSelectionInput muSelBx)
      {
         //run through the items of the combobox to recover "Select" item
         for (int i = 0; i < muSelBx.ItemsCount; i++)
         {
            if (muSelBx.GetItem(i).ToString() == SELECT)
            {
               muSelBx.SelectedIndex = i;

               return;
            }
         }

         // if first item is not "Select" the set the first item as current value.
         if (muSelBx.ItemsCount > 0)
         {
            muSelBx.SelectedIndex = 0;
         }
      }

      /// <summary>
      /// Same rule as the muSelectionInput overload: placeholder first, then index 0, and nothing
      /// happens on an empty list.
      /// </summary>
      internal static void ResetComboBoxIndex(ComboBox cbx)
      {
         //run through the items of the combobox to recover "Select" item
         for (int i = 0; i < cbx.Items.Count; i++)
         {
            if (cbx.Items[i].ToString() == SELECT)
            {
               cbx.SelectedIndex = i;

               return;
            }
         }

         // if first item is not "Select" the set the first item as current value.
         if (cbx.Items.Count > 0)
         {
            cbx.SelectedIndex = 0;
         }
      }

      /// <summary>
      /// The match depends on order: same count and the same text at each position. Equal items in
      /// a different order give false. A null list or null items throw.
      /// </summary>
      internal static bool CompareComboBoxItemsWithList(muSelectionInput muSelBx, List<object> list)
      {
         if (muSelBx.ItemsCount != list.Count)
         {
            return false;
         }

         for (int i = 0; i < muSelBx.ItemsCount; i++)
         {
            if (muSelBx.GetItem(i).ToString() != list[i].ToString())
            {
               return false;
            }
         }

         return true;

      }

      internal static bool CompareComboBoxItemsWithList(muRangeControl cbx, List<object> list)
      {
         if (cbx.Items.Count != list.Count)
         {
            return false;
         }

         for (int i = 0; i < cbx.Items.Count; i++)
         {
            if (cbx.Items[i].ToString() != list[i].ToString())
            {
               return false;
            }
         }

         return true;

      }

      /// <summary>
      /// Same order-sensitive text comparison as the other overloads.
      /// </summary>
      internal static bool CompareComboBoxItemsWithList(ComboBox cbx, List<object > list)
      {
         if (cbx.Items.Count != list.Count)
         {
            return false;
         }

         for (int i = 0; i < cbx.Items.Count; i++)
         {
            if (cbx.Items[i].ToString() != list[i].ToString())
            {
               return false;
            }
         }

         return true;

      }

      /// <summary>
      /// Returns null both for typed text and for non-sensor entries such as the placeholder.
      /// Callers cannot tell these two cases apart.
      /// </summary>
      internal static Perception.MU.Calculations.BaseSensor GetSelectedBaseSensor(ComboBox cbx)
      {
         // SelectedItem == null when user enter a new value, which might be not defined yet.
         if (cbx.SelectedItem == null)
         {
            return null;
         }

         // Try to get the selected sensor 
         if (cbx.SelectedItem is Perception.MU.Calculations.BaseSensor)
         {
            return cbx.SelectedItem as Perception.MU.Calculations.BaseSensor;
         }
         
         return null;

      }

      /// <summary>
      /// Uses substring matching. Sensor "PT1" matches the name "PT10", and so does any earlier
      /// item whose text is contained in sensorName. The first hit in list order wins. A null or
      /// empty name, or no hit, falls back to ResetComboBoxIndex.
      /// </summary>
      internal static void SetBaseSensorIndex(muSelectionInput muSelBx, string sensorName)
      {
         if (!string.IsNullOrEmpty(sensorName)) 
         {
            // run through combobox items
            for (int i = 0; i < muSelBx.ItemsCount; i++)
            {
               string str = muSelBx.GetItem(i).ToString();
               // try to find sensor name in list
               object item = muSelBx.GetItem(i);
               if (item is Perception.MU.Calculations.BaseSensor)
               {
                  // try to find sensor name in list
                  Perception.MU.Calculations.BaseSensor sensor = item as Perception.MU.Calculations.BaseSensor;
                  if (sensorName.Contains(sensor.Name))
                  {
                     muSelBx.SelectedIndex = i;

                     return;
                  }
               }
               else if (sensorName.Contains(str))
               {
                  muSelBx.SelectedIndex = i;

                  return;
               }

            }
         }

         //if not found base sensor index
         ResetComboBoxIndex(muSelBx);

      }
      /// <summary>
      /// Unlike the muSelectionInput overload, this one needs an exact, case-sensitive name match.
      /// "PT1" does not match "PT10".
      /// </summary>
      internal static void SetBaseSensorIndex(ComboBox cbx, string sensorName)
      {
         if (!string.IsNullOrEmpty(sensorName)) 
         {
            // run through combobox items
            for (int i = 0; i < cbx.Items.Count; i++)
            {
               if (cbx.Items[i] is Perception.MU.Calculations.BaseSensor)
               {
                  // try to find sensor name in list
                  Perception.MU.Calculations.BaseSensor sensor = cbx.Items[i] as Perception.MU.Calculations.BaseSensor;
                  if (sensor.Name == sensorName)
                  {
                     cbx.SelectedIndex = i;

                     return;
                  }
               }
               else if (cbx.Items[i].ToString() == sensorName)
               {
                  cbx.SelectedIndex = i;

                  return;
               }

            }
         }

         //if not found base sensor index
         ResetComboBoxIndex(cbx);

      }

      /// <summary>
      /// Compares the absolute value with exact double equality. A computed value such as 0.1+0.2
      /// will not match an item of 0.3. Returns -1 when nothing matches.
      /// </summary>
      internal static int getIndexFromRangeValue(ComboBox cbx, double value)
      {
         value = Math.Abs(value);
         // run through combobox items
         for (int i = 0; i < cbx.Items.Count; i++)
         {
            if (cbx.Items[i] is RangeValue)
            {
               RangeValue rv = cbx.Items[i] as RangeValue;

               if (rv.Value == value)
                  return i;
            }
         }

         return -1;

      }

      /// <summary>
      /// Expects the RangeValue items in ascending order and returns the first range that can hold
      /// |value|. Example: ranges 1, 5, 10 and value -3 give value=5 and the index of 5. Above
      /// every range it returns -1, and value stays as its absolute value.
      /// </summary>
      internal static int getNearestIndexFromRangeValue(ComboBox cbx, ref double value)
      {
         value = Math.Abs(value);
         // run through combobox items
         for (int i = 0; i < cbx.Items.Count; i++)
         {
            if (cbx.Items[i] is RangeValue)
            {
               RangeValue rv = cbx.Items[i] as RangeValue;

               if (value <= rv.Value)
               {
                  // return the smaller value
                  value = rv.Value;

                  return i;
               }
            }
         }

         return -1;

      }
      /// <summary>
      /// Same ascending-order rule and side effect on value as the ComboBox overload.
      /// </summary>
      internal static int getNearestIndexFromRangeValue(muRangeControl cbx, ref double value)
      {
         value = Math.Abs(value);
         // run through combobox items
         for (int i = 0; i < cbx.Items.Count; i++)
         {
            if (cbx.Items[i] is RangeValue)
            {
               RangeValue rv = cbx.Items[i] as RangeValue;

               if (value <= rv.Value)
               {
                  // return the smaller value
                  value = rv.Value;

                  return i;
               }
            }
         }

         return -1;

      }


      /// <summary>
      /// Text match ignores case. Unlike the other setters, a miss falls back to index 0, not to
      /// the placeholder.
      /// </summary>
      internal static void SetComboBoxToValueIndex(ComboBox cbx, string value)
      {
        
         // run through combobox items
         for (int i = 0; i < cbx.Items.Count; i++)
         {
            if (cbx.Items[i].ToString().Equals(value, StringComparison.OrdinalIgnoreCase))
            {
               cbx.SelectedIndex = i;

               return;
            }
         }

         // if first item is not "Select" the set the first item as current value.
         if (cbx.Items.Count > 0)
         {
            cbx.SelectedIndex = 0;
         }

      }

      /// <summary>
      /// Each item's text is parsed and compared with exact equality. Unparsable items, including
      /// the placeholder, are skipped. A miss goes to the placeholder.
      /// </summary>
      internal static void SetComboBoxToDoubleValueIndex(muSelectionInput muSelInp, double value)
      {
         // run through combobox items
         for (int i = 0; i < muSelInp.ItemsCount; i++)
         {
            string str = muSelInp.GetItem(i).ToString();
            double val = MUHelper.ConvertToDouble(str);
            if (!Double.IsNaN(val))
            {
               if (val == value)
               {
                  muSelInp.SelectedIndex = i;
                  return;
               }
            }
         }

         // if not found a valide value go to the "Select"
         ResetComboBoxIndex(muSelInp);


      }

      /// <summary>
      /// Same rule as the muSelectionInput overload: parse each item's text, require exact
      /// equality, and fall back to the placeholder.
      /// </summary>
      internal static void SetComboBoxToDoubleValueIndex(ComboBox cbx, double value)
      {
         // run through combobox items
         for (int i = 0; i < cbx.Items.Count; i++)
         {
            double val = MUHelper.ConvertToDouble(cbx.Items[i].ToString());
            if (!Double.IsNaN(val))
            {
               if (val == value)
               {
                  cbx.SelectedIndex = i;
                  return;
               }
            }
         }

         // if not found a valide value go to the "Select"
         ResetComboBoxIndex(cbx);


      }

      /// <summary>
      /// Prefers the selected item and otherwise uses the typed text. Empty text or the placeholder
      /// gives NaN instead of a parse attempt.
      /// </summary>
      internal static double GetComboBoxDoubleValue(ComboBox cbx)
      {
         // SelectedItem does not change if user enter a new value in the editable combobox

         string value = "";

         // user selectd an item
         if (cbx.SelectedItem == null)
         {

            // user enter a new value
            value = cbx.Text;
         }
         else
         {
            value = cbx.SelectedItem.ToString();
         }

         if (string.IsNullOrEmpty(value))
            return Double.NaN;

         if (value == SELECT)
            return Double.NaN;

         return MUHelper.ConvertToDouble(value);
      }

      /// <summary>
      /// Same NaN rules as the ComboBox overload: empty text or the placeholder gives NaN.
      /// </summary>
      internal static double GetComboBoxDoubleValue(muSelectionInput muSelInp)
      {
         string value = "";

         // user selectd an item
         if (muSelInp.SelectedItem == null)
         {

            // user enter a new value
            value = muSelInp.Text;
         }
         else
         {
            value = muSelInp.SelectedItem.ToString();
         }

         if (string.IsNullOrEmpty(value))
            return Double.NaN;

         if (value == SELECT)
            return Double.NaN;

         return MUHelper.ConvertToDouble(value);
      }



   }
}
