using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace CS
{
    /// <summary>
    /// A combo box cell of the chainage grid that shows the DisplayMember of the picked item and
    /// writes its ValueMember (a template key, a drain position). Mono's combo box cell writes the
    /// shown text as the value, which the key columns refuse, and opens its editor on the first item
    /// rather than on the cell's own.
    /// </summary>
    internal class KeyComboBoxCell : DataGridViewComboBoxCell
    {
        /// <summary>The otherMember of the list item whose member reads as value; null when none does.</summary>
        private object Find(string member, object value, string otherMember)
        {
            foreach (object item in (IList)ListBindingHelper.GetList(DataSource))
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                if (Equals(Convert.ToString(properties[member].GetValue(item)), Convert.ToString(value)))
                    return properties[otherMember].GetValue(item);
            }
            return null;
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            return Find(DisplayMember, formattedValue, ValueMember) ?? DBNull.Value;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            return Find(ValueMember, value, DisplayMember) ?? "";
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            DataGridView.EditingControl.Text = Convert.ToString(initialFormattedValue);
        }
    }
}
