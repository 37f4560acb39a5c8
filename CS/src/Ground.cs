/*
 * Defines a DataSet named Ground that holds one typed table, ROW, with the double columns EASTING
 * and NORTHING, all built in code. The table and row subclasses rely on TypedDataTable and
 * TypedDataRow for AddColumn, Get and Set.
 */
using System;
using System.ComponentModel;
using System.Data;

namespace CS
{
    /// <summary>
    /// Ground points read from XML by Form1: a table ROW whose rows hold EASTING and NORTHING.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    public class Ground : DataSet
    {
        public Ground()
        {
            DataSetName = "Ground";
            Tables.Add(new ROWDataTable());
        }

        /// <summary>
        /// The cast holds because the constructor adds a ROWDataTable under the name ROW.
        /// </summary>
        public ROWDataTable ROW { get { return (ROWDataTable)Tables["ROW"]; } }

        public class ROWDataTable : TypedDataTable<ROWRow>
        {
            public ROWDataTable() : base("ROW")
            {
                AddColumn("EASTING", typeof(double));
                AddColumn("NORTHING", typeof(double));
            }

            /// <summary>
            /// These overrides make copies of the table stay ROWDataTable and make new rows ROWRow
            /// objects, so the typed EASTING and NORTHING accessors work on them.
            /// </summary>
            protected override DataTable CreateInstance() { return new ROWDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ROWRow(builder); }
        }

        public class ROWRow : TypedDataRow
        {
            internal ROWRow(DataRowBuilder builder) : base(builder) { }

            public double EASTING { get { return Get<double>("EASTING"); } set { Set("EASTING", value); } }
            public double NORTHING { get { return Get<double>("NORTHING"); } set { Set("NORTHING", value); } }
        }
    }
}
