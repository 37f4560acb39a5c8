/*
 * Builds by hand a typed ADO.NET DataSet for a chainage-based survey project. Generic base classes
 * give each table its name, typed row class and column helpers, and CSData assembles seventeen
 * tables and eleven relations in InitClass. Rows come from NewRowFromBuilder, so each row is of
 * its table's typed class. GetRowType makes Select and GetChildRows return typed arrays that the
 * row accessors cast. Typed properties read and write columns by name, and reads throw
 * StrongTypingException on DBNull. A CSData is built either by the public constructor or from a
 * serialization stream, where the tables are rebuilt only if the base constructor left none.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;

namespace CS
{
    /// <summary>
    /// Base of the hand-written typed tables: a TypedTableBase with a row count, a typed indexer
    /// and the helpers the tables use to declare their columns. Columns are looked up by name, so
    /// the accessors stay valid after Clone, ReadXml or deserialization.
    /// </summary>
    public abstract class TypedDataTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        /// <summary>
        /// TableName is set here, before any derived constructor body runs, because SetKey builds
        /// its constraint name from it.
        /// </summary>
        protected TypedDataTable(string tableName)
        {
            TableName = tableName;
        }

        /// <summary>
        /// Rows.Count includes rows marked Deleted until AcceptChanges, so Count and the indexer
        /// can reach rows whose values can no longer be read.
        /// </summary>
        public int Count
        {
            get { return Rows.Count; }
        }

        /// <summary>
        /// The cast holds because each derived table's NewRowFromBuilder makes every row a TRow.
        /// </summary>
        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        /// <summary>
        /// A null defaultValue leaves the column's own default, which is DBNull. Defaults are
        /// applied to rows made by NewRow, so AddRow only overwrites the positions it is given.
        /// </summary>
        protected DataColumn AddColumn(string name, Type type, object defaultValue = null)
        {
            DataColumn column = new DataColumn(name, type);
            if (defaultValue != null)
                column.DefaultValue = defaultValue;
            Columns.Add(column);
            return column;
        }

        /// <summary>Makes column the primary key, under a name unique in the DataSet (PK_table).</summary>
        protected void SetKey(string column)
        {
            // The true argument makes this the primary key, which also makes the column unique and
            // non-null. Rows.Find and KeyOf depend on that key.
            Constraints.Add(new UniqueConstraint("PK_" + TableName, Columns[column], true));
        }

        /// <summary>Adds a row from values in column order; null stands for DBNull.</summary>
        protected TRow AddRow(params object[] values)
        {
            // NewRow applies column defaults and AutoIncrement first. The values then fill columns
            // by position, so their order must match the AddColumn order, and passing more values
            // than columns throws.
            TRow row = (TRow)NewRow();
            for (int i = 0; i < values.Length; i++)
                row[i] = values[i] ?? DBNull.Value;
            // Rows.Add checks constraints. A duplicate primary key or unique value throws
            // ConstraintException, a null in a non-null column throws NoNullAllowedException, and
            // a foreign key value missing from the parent table throws InvalidConstraintException.
            // DBNull foreign keys pass.
            Rows.Add(row);
            return row;
        }

        /// <summary>A parent row's primary key value, or DBNull for no parent.</summary>
        protected static object KeyOf(DataRow parent)
        {
            // Uses the first primary key column, so the parent's table must have one. Every parent
            // table here has a single-column key set by SetKey.
            return parent == null ? DBNull.Value : parent[parent.Table.PrimaryKey[0]];
        }

        protected TRow FindByKey(object key)
        {
            // Rows.Find matches the key exactly and returns null when nothing matches; the cast
            // passes null through.
            return (TRow)Rows.Find(key);
        }

        /// <summary>The row type, so Select and GetChildRows return typed arrays.</summary>
        protected override Type GetRowType()
        {
            // DataTable creates its row arrays with this type, so the arrays from GetChildRows
            // really are TRow arrays and the typed GetXRows casts succeed.
            return typeof(TRow);
        }
    }

    /// <summary>
    /// Base of the typed rows: reading a DBNull value throws StrongTypingException, as in a
    /// generated typed DataSet.
    /// </summary>
    public abstract class TypedDataRow : DataRow
    {
        protected TypedDataRow(DataRowBuilder builder) : base(builder)
        {
        }

        protected T Get<T>(string column)
        {
            // DataRow returns DBNull for a column that was never set or was set to null.
            object value = this[column];
            if (value is DBNull)
                throw new StrongTypingException("The value for column '" + column + "' in table '" + Table.TableName + "' is DBNull.", null);
            // This is an unboxing cast, so T must be exactly the column's type: Get<int> on a
            // short column throws InvalidCastException.
            return (T)value;
        }

        protected void Set(string column, object value)
        {
            // Writes through the DataRow indexer, so constraints and change tracking apply as for
            // any other DataRow write.
            this[column] = value;
        }
    }

    /// <summary>
    /// The project's typed DataSet: the Project settings, the chainages with their surveyed points,
    /// the TOP, SLOPE and DRAIN templates, and the application's recent projects list.
    /// A project is saved as a .pcs with BinaryFormatter; the application defaults are Prj1.xml.
    /// </summary>
    [Serializable]
    [DesignerCategory("code")]
    [ToolboxItem(true)]
    public class CSData : DataSet
    {
        public CSData()
        {
            // Builds the empty schema: every table first, then the relations between them.
            InitClass();
        }

        /// <summary>
        /// BinaryFormatter: the base class wrote the schema and a diffgram (GetObjectData). The
        /// typed tables are created here and the diffgram is read into them.
        /// </summary>
        protected CSData(SerializationInfo info, StreamingContext context) : base(info, context, false)
        {
            // The base constructor may already have rebuilt the tables through
            // InitializeDerivedDataSet. The count check stops InitClass from adding tables whose
            // names are taken, which would throw DuplicateNameException.
            if (Tables.Count == 0)
                InitClass();
            // Hands the stream's content to the base class, which fills the tables now in place.
            GetSerializationData(info, context);
        }

        /// <summary>
        /// Backs the override below. It starts as IncludeSchema, so the schema goes into the stream
        /// unless a caller changes it.
        /// </summary>
        private SchemaSerializationMode schemaSerializationMode = SchemaSerializationMode.IncludeSchema;

        /// <summary>Settable, as in a generated typed DataSet (the base class only takes IncludeSchema).</summary>
        public override SchemaSerializationMode SchemaSerializationMode
        {
            get { return schemaSerializationMode; }
            set { schemaSerializationMode = value; }
        }

        /// <summary>Called by the base constructor when the schema was excluded from the stream.</summary>
        protected override void InitializeDerivedDataSet()
        {
            // Same guard as in the serialization constructor; whichever runs first creates the
            // tables and the other skips.
            if (Tables.Count == 0)
                InitClass();
        }

        private void InitClass()
        {
            // DataSetName becomes the root element name when the set is written as XML.
            DataSetName = "CSData";
            // Tables come first because Relate finds tables and columns by name and fails on a
            // missing one.
            Tables.Add(new ProjectDataTable());
            Tables.Add(new TopDefinitionDataTable());
            Tables.Add(new SlopeDefinitionDataTable());
            Tables.Add(new DrainDefinitionDataTable());
            Tables.Add(new ChinageDataTable());
            Tables.Add(new CoordsGroupDataTable());
            Tables.Add(new CoordsDataTable());
            Tables.Add(new TDLDataTable());
            Tables.Add(new TDRDataTable());
            Tables.Add(new SDLDataTable());
            Tables.Add(new SDRDataTable());
            Tables.Add(new DDLDataTable());
            Tables.Add(new DDRDataTable());
            Tables.Add(new RecentProjectsDataTable());
            Tables.Add(new dtPrjInfoDataTable());
            Tables.Add(new dtDrainDataTable());
            Tables.Add(new ROWDataTable());

            // Deleting a chainage or a survey group deletes its points. Deleting a template
            // instead sets the key on every chainage that used it to DBNull, after which reading
            // that ChinageRow's TID, SID or DID throws StrongTypingException.
            Relate("Chinage", "Chainage", "Coords", "Ch_ID", Rule.Cascade);
            Relate("CoordsGroup", "Type", "Coords", "Type", Rule.Cascade);
            Relate("TopDefinition", "TID", "Chinage", "TID", Rule.SetNull);
            Relate("SlopeDefinition", "SID", "Chinage", "SID", Rule.SetNull);
            Relate("DrainDefinition", "DID", "Chinage", "DID", Rule.SetNull);
            // Template lines belong to their template and are deleted with it.
            Relate("TopDefinition", "TID", "TDL", "TID", Rule.Cascade);
            Relate("TopDefinition", "TID", "TDR", "TID", Rule.Cascade);
            Relate("SlopeDefinition", "SID", "SDL", "SID", Rule.Cascade);
            Relate("SlopeDefinition", "SID", "SDR", "SID", Rule.Cascade);
            Relate("DrainDefinition", "DID", "DDL", "DID", Rule.Cascade);
            Relate("DrainDefinition", "DID", "DDR", "DID", Rule.Cascade);
        }

        /// <summary>Adds the relation FK_parent_child with its foreign key constraint.</summary>
        private void Relate(string parent, string parentColumn, string child, string childColumn, Rule deleteRule)
        {
            // With createConstraints true, adding the relation also creates a unique constraint on
            // the parent column, unless one exists, and a foreign key constraint on the child
            // column. Both columns must have the same data type.
            DataRelation relation = new DataRelation("FK_" + parent + "_" + child,
                Tables[parent].Columns[parentColumn], Tables[child].Columns[childColumn], true);
            Relations.Add(relation);
            // ChildKeyConstraint is only filled in once the relation is in Relations, so the
            // delete rule can be changed only after Add.
            relation.ChildKeyConstraint.DeleteRule = deleteRule;
        }

        /// <summary>
        /// This is the same name Relate builds from Chinage and Coords. The other parent and child
        /// accessors spell out their relation names as literals.
        /// </summary>
        private const string FK_Chinage_Coords = "FK_Chinage_Coords";

        /// <summary>
        /// Each accessor looks its table up by name on every call, so it returns whatever table is
        /// in Tables now, including one built during deserialization.
        /// </summary>
        public ProjectDataTable Project { get { return (ProjectDataTable)Tables["Project"]; } }
        public TopDefinitionDataTable TopDefinition { get { return (TopDefinitionDataTable)Tables["TopDefinition"]; } }
        public SlopeDefinitionDataTable SlopeDefinition { get { return (SlopeDefinitionDataTable)Tables["SlopeDefinition"]; } }
        public DrainDefinitionDataTable DrainDefinition { get { return (DrainDefinitionDataTable)Tables["DrainDefinition"]; } }
        public ChinageDataTable Chinage { get { return (ChinageDataTable)Tables["Chinage"]; } }
        public CoordsGroupDataTable CoordsGroup { get { return (CoordsGroupDataTable)Tables["CoordsGroup"]; } }
        public CoordsDataTable Coords { get { return (CoordsDataTable)Tables["Coords"]; } }
        public TDLDataTable TDL { get { return (TDLDataTable)Tables["TDL"]; } }
        public TDRDataTable TDR { get { return (TDRDataTable)Tables["TDR"]; } }
        public SDLDataTable SDL { get { return (SDLDataTable)Tables["SDL"]; } }
        public SDRDataTable SDR { get { return (SDRDataTable)Tables["SDR"]; } }
        public DDLDataTable DDL { get { return (DDLDataTable)Tables["DDL"]; } }
        public DDRDataTable DDR { get { return (DDRDataTable)Tables["DDR"]; } }
        public RecentProjectsDataTable RecentProjects { get { return (RecentProjectsDataTable)Tables["RecentProjects"]; } }
        public dtPrjInfoDataTable dtPrjInfo { get { return (dtPrjInfoDataTable)Tables["dtPrjInfo"]; } }
        public ROWDataTable ROW { get { return (ROWDataTable)Tables["ROW"]; } }

        /// <summary>
        /// The drain positions the chainage grid offers for LD and RD: 1 at the toe of the slope,
        /// 0 at the formation edge. The two rows are added (as unchanged rows) the first time the
        /// table is asked for while empty, so a project read from a file never holds them twice.
        /// </summary>
        public dtDrainDataTable dtDrain
        {
            get
            {
                dtDrainDataTable table = (dtDrainDataTable)Tables["dtDrain"];
                // Only an empty table is seeded, so rows read from a file or added earlier are
                // left alone. Because of this, reading the property can change the table.
                if (table.Rows.Count == 0)
                {
                    table.AdddtDrainRow(1, "At toe");
                    table.AdddtDrainRow(0, "At formation edge");
                    // Marks the two seeded rows Unchanged, so HasChanges and GetChanges do not
                    // report them.
                    table.AcceptChanges();
                }
                return table;
            }
        }

        #region Project

        public class ProjectDataTable : TypedDataTable<ProjectRow>
        {
            public ProjectDataTable() : base("Project")
            {
                // AutoIncrement with seed 1 numbers new rows 1, 2, 3 and so on, so a new Project
                // row needs no PrjID.
                DataColumn id = AddColumn("PrjID", typeof(int));
                id.AutoIncrement = true;
                id.AutoIncrementSeed = 1;
                SetKey("PrjID");
                // Every Project column except PrjID gets a default, so each getter on a freshly
                // added row returns a value instead of throwing.
                AddColumn("Name", typeof(string), "");
                AddColumn("OpenFileLocation", typeof(string), "");
                // Nine colour index columns, each defaulting to 7, the same index the colour
                // dialog's parameterless constructor starts on.
                foreach (string aci in new[] { "GLACI", "FLACI", "PLACI", "BDACI", "CAACI", "FAACI", "SGACI", "BKACI", "TXACI" })
                    AddColumn(aci, typeof(int), 7);
                foreach (string column in new[] { "CamberTD", "SlopeDefinitionCut", "SlopeDefinitionFill", "BermCutW", "BermFillW",
                    "BermConstraintCut", "BermConstraintFill", "BermSlopeCut", "BermSlopeFill", "SubgradeThickness",
                    "LeftBreaklineOffset", "RightBreakineOffset" })
                    AddColumn(column, typeof(double), 0.0);
                AddColumn("GenerateSubgrade", typeof(bool), false);
                AddColumn("AddBreakline", typeof(bool), false);
            }

            /// <summary>
            /// DataTable.Clone and Copy go through CreateInstance, so a copy is again a
            /// ProjectDataTable. NewRowFromBuilder makes every new row a ProjectRow, which the TRow
            /// casts rely on. Each table below overrides both in the same way.
            /// </summary>
            protected override DataTable CreateInstance() { return new ProjectDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProjectRow(builder); }
        }

        public class ProjectRow : TypedDataRow
        {
            internal ProjectRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// PrjID is filled by AutoIncrement when the row is made. Setting it to a value another
            /// row already holds throws ConstraintException through the primary key.
            /// </summary>
            public int PrjID { get { return Get<int>("PrjID"); } set { Set("PrjID", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            public string OpenFileLocation { get { return Get<string>("OpenFileLocation"); } set { Set("OpenFileLocation", value); } }
            public int GLACI { get { return Get<int>("GLACI"); } set { Set("GLACI", value); } }
            public int FLACI { get { return Get<int>("FLACI"); } set { Set("FLACI", value); } }
            public int PLACI { get { return Get<int>("PLACI"); } set { Set("PLACI", value); } }
            public int BDACI { get { return Get<int>("BDACI"); } set { Set("BDACI", value); } }
            public int CAACI { get { return Get<int>("CAACI"); } set { Set("CAACI", value); } }
            public int FAACI { get { return Get<int>("FAACI"); } set { Set("FAACI", value); } }
            public int SGACI { get { return Get<int>("SGACI"); } set { Set("SGACI", value); } }
            public int BKACI { get { return Get<int>("BKACI"); } set { Set("BKACI", value); } }
            public int TXACI { get { return Get<int>("TXACI"); } set { Set("TXACI", value); } }
            public double CamberTD { get { return Get<double>("CamberTD"); } set { Set("CamberTD", value); } }
            public double SlopeDefinitionCut { get { return Get<double>("SlopeDefinitionCut"); } set { Set("SlopeDefinitionCut", value); } }
            public double SlopeDefinitionFill { get { return Get<double>("SlopeDefinitionFill"); } set { Set("SlopeDefinitionFill", value); } }
            public double BermCutW { get { return Get<double>("BermCutW"); } set { Set("BermCutW", value); } }
            public double BermFillW { get { return Get<double>("BermFillW"); } set { Set("BermFillW", value); } }
            public double BermConstraintCut { get { return Get<double>("BermConstraintCut"); } set { Set("BermConstraintCut", value); } }
            public double BermConstraintFill { get { return Get<double>("BermConstraintFill"); } set { Set("BermConstraintFill", value); } }
            public double BermSlopeCut { get { return Get<double>("BermSlopeCut"); } set { Set("BermSlopeCut", value); } }
            public double BermSlopeFill { get { return Get<double>("BermSlopeFill"); } set { Set("BermSlopeFill", value); } }
            public double SubgradeThickness { get { return Get<double>("SubgradeThickness"); } set { Set("SubgradeThickness", value); } }
            public double LeftBreaklineOffset { get { return Get<double>("LeftBreaklineOffset"); } set { Set("LeftBreaklineOffset", value); } }
            public double RightBreakineOffset { get { return Get<double>("RightBreakineOffset"); } set { Set("RightBreakineOffset", value); } }
            public bool GenerateSubgrade { get { return Get<bool>("GenerateSubgrade"); } set { Set("GenerateSubgrade", value); } }
            public bool AddBreakline { get { return Get<bool>("AddBreakline"); } set { Set("AddBreakline", value); } }
        }

        #endregion

        #region Templates: TopDefinition, SlopeDefinition, DrainDefinition

        /// <summary>
        /// A template table: a text key (TID, SID or DID) given by the table when a row is added
        /// by name, and a unique Name, so adding a name already taken throws ConstraintException.
        /// </summary>
        public abstract class DefinitionDataTable<TRow> : TypedDataTable<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Name of this table's key column, kept so that AddDefinitionRow's scan can read it.
            /// </summary>
            private readonly string keyColumn;

            protected DefinitionDataTable(string tableName, string keyColumn) : base(tableName)
            {
                this.keyColumn = keyColumn;
                // The key column holds strings, yet AddDefinitionRow reads the keys as numbers
                // when it chooses the next one.
                AddColumn(keyColumn, typeof(string));
                SetKey(keyColumn);
                DataColumn name = AddColumn("Name", typeof(string));
                // A null name reaches the row as DBNull through AddRow and is then rejected when
                // the row is added.
                name.AllowDBNull = false;
                Constraints.Add(new UniqueConstraint("UQ_" + tableName + "_Name", name));
            }

            public DataColumn NameColumn { get { return Columns["Name"]; } }

            /// <summary>Adds a template named name; its key is one more than the largest numeric key.</summary>
            protected TRow AddDefinitionRow(string name)
            {
                // For example, keys "1", "3" and "x" leave last at 3, giving a new key "4". An
                // empty table gives "1".
                int last = 0;
                foreach (DataRow row in Rows)
                {
                    int key;
                    // RowState is tested first because reading a value of a deleted row throws
                    // DeletedRowInaccessibleException. DBNull turns into an empty string and, like
                    // any non-numeric key, is skipped. Keys of deleted rows are not counted, so
                    // the highest key can be issued again after its row is deleted.
                    if (row.RowState != DataRowState.Deleted && int.TryParse(Convert.ToString(row[keyColumn]), out key) && key > last)
                        last = key;
                }
                // The key and the name fill the first two columns. A name already taken throws
                // ConstraintException and the row is not kept.
                return AddRow((last + 1).ToString(), name);
            }
        }

        public class TopDefinitionDataTable : DefinitionDataTable<TopDefinitionRow>
        {
            public TopDefinitionDataTable() : base("TopDefinition", "TID") { }

            public DataColumn TIDColumn { get { return Columns["TID"]; } }
            /// <summary>
            /// Only the name is given; AddDefinitionRow chooses the key.
            /// </summary>
            public TopDefinitionRow AddTopDefinitionRow(string Name) { return AddDefinitionRow(Name); }

            protected override DataTable CreateInstance() { return new TopDefinitionDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TopDefinitionRow(builder); }
        }

        public class TopDefinitionRow : TypedDataRow
        {
            internal TopDefinitionRow(DataRowBuilder builder) : base(builder) { }

            public string TID { get { return Get<string>("TID"); } set { Set("TID", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
        }

        public class SlopeDefinitionDataTable : DefinitionDataTable<SlopeDefinitionRow>
        {
            public SlopeDefinitionDataTable() : base("SlopeDefinition", "SID") { }

            public DataColumn SIDColumn { get { return Columns["SID"]; } }
            public SlopeDefinitionRow AddSlopeDefinitionRow(string Name) { return AddDefinitionRow(Name); }

            protected override DataTable CreateInstance() { return new SlopeDefinitionDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SlopeDefinitionRow(builder); }
        }

        public class SlopeDefinitionRow : TypedDataRow
        {
            internal SlopeDefinitionRow(DataRowBuilder builder) : base(builder) { }

            public string SID { get { return Get<string>("SID"); } set { Set("SID", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            /// <summary>
            /// These relation names must match those Relate builds. The casts hold because
            /// GetRowType makes GetChildRows return SDLRow and SDRRow arrays.
            /// </summary>
            public SDLRow[] GetSDLRows() { return (SDLRow[])GetChildRows("FK_SlopeDefinition_SDL"); }
            public SDRRow[] GetSDRRows() { return (SDRRow[])GetChildRows("FK_SlopeDefinition_SDR"); }
        }

        public class DrainDefinitionDataTable : DefinitionDataTable<DrainDefinitionRow>
        {
            public DrainDefinitionDataTable() : base("DrainDefinition", "DID") { }

            public DataColumn DIDColumn { get { return Columns["DID"]; } }
            public DrainDefinitionRow AddDrainDefinitionRow(string Name) { return AddDefinitionRow(Name); }

            protected override DataTable CreateInstance() { return new DrainDefinitionDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DrainDefinitionRow(builder); }
        }

        public class DrainDefinitionRow : TypedDataRow
        {
            internal DrainDefinitionRow(DataRowBuilder builder) : base(builder) { }

            public string DID { get { return Get<string>("DID"); } set { Set("DID", value); } }
            public string Name { get { return Get<string>("Name"); } set { Set("Name", value); } }
            /// <summary>
            /// Returns the lines whose DID equals this row's DID, or an empty array when there are
            /// none.
            /// </summary>
            public DDLRow[] GetDDLRows() { return (DDLRow[])GetChildRows("FK_DrainDefinition_DDL"); }
            public DDRRow[] GetDDRRows() { return (DDRRow[])GetChildRows("FK_DrainDefinition_DDR"); }
        }

        #endregion

        #region Template lines: TDL, TDR, SDL, SDR, DDL, DDR

        /// <summary>
        /// A template's lines on one side: the template key first (the grids hide it by name),
        /// then Length and Slope (text such as "-2.5%"), and for slopes SlopeType ("Cut" or "Fill").
        /// </summary>
        public abstract class LineDataTable<TRow> : TypedDataTable<TRow> where TRow : DataRow
        {
            /// <summary>
            /// Line tables have no primary key, so a template can hold any number of lines,
            /// including identical ones.
            /// </summary>
            protected LineDataTable(string tableName, string keyColumn, bool hasSlopeType) : base(tableName)
            {
                // The key column comes first because every Add method passes the parent key in
                // position 0.
                AddColumn(keyColumn, typeof(string));
                // Length has no default, so a row made without it throws StrongTypingException
                // when Length is read.
                AddColumn("Length", typeof(double));
                AddColumn("Slope", typeof(string));
                // Only SDL and SDR pass true. SlopeType is then the fourth column, matching the
                // argument order of AddSDLRow and AddSDRRow.
                if (hasSlopeType)
                    AddColumn("SlopeType", typeof(string));
            }
        }

        public abstract class LineRow : TypedDataRow
        {
            internal LineRow(DataRowBuilder builder) : base(builder) { }

            public double Length { get { return Get<double>("Length"); } set { Set("Length", value); } }
            public string Slope { get { return Get<string>("Slope"); } set { Set("Slope", value); } }
        }

        public class TDLDataTable : LineDataTable<TDLRow>
        {
            /// <summary>
            /// TDL and TDR share the key column TID; their relations to TopDefinition tie each line
            /// to its template.
            /// </summary>
            public TDLDataTable() : base("TDL", "TID", false) { }

            public TDLRow AddTDLRow(TopDefinitionRow parentTopDefinitionRow, double Length, string Slope)
            {
                // The parent must already be in TopDefinition, or Rows.Add throws
                // InvalidConstraintException for the missing key. A null parent gives a line with
                // no template.
                return AddRow(KeyOf(parentTopDefinitionRow), Length, Slope);
            }

            protected override DataTable CreateInstance() { return new TDLDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TDLRow(builder); }
        }

        public class TDLRow : LineRow
        {
            internal TDLRow(DataRowBuilder builder) : base(builder) { }

            public string TID { get { return Get<string>("TID"); } set { Set("TID", value); } }
        }

        public class TDRDataTable : LineDataTable<TDRRow>
        {
            public TDRDataTable() : base("TDR", "TID", false) { }

            public TDRRow AddTDRRow(TopDefinitionRow parentTopDefinitionRow, double Length, string Slope)
            {
                return AddRow(KeyOf(parentTopDefinitionRow), Length, Slope);
            }

            protected override DataTable CreateInstance() { return new TDRDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TDRRow(builder); }
        }

        public class TDRRow : LineRow
        {
            internal TDRRow(DataRowBuilder builder) : base(builder) { }

            public string TID { get { return Get<string>("TID"); } set { Set("TID", value); } }
        }

        public class SDLDataTable : LineDataTable<SDLRow>
        {
            public SDLDataTable() : base("SDL", "SID", true) { }

            public SDLRow AddSDLRow(SlopeDefinitionRow parentSlopeDefinitionRow, double Length, string Slope, string SlopeType)
            {
                // Values go in column order: SID, Length, Slope, SlopeType.
                return AddRow(KeyOf(parentSlopeDefinitionRow), Length, Slope, SlopeType);
            }

            protected override DataTable CreateInstance() { return new SDLDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SDLRow(builder); }
        }

        public class SDLRow : LineRow
        {
            internal SDLRow(DataRowBuilder builder) : base(builder) { }

            public string SID { get { return Get<string>("SID"); } set { Set("SID", value); } }
            public string SlopeType { get { return Get<string>("SlopeType"); } set { Set("SlopeType", value); } }
        }

        public class SDRDataTable : LineDataTable<SDRRow>
        {
            public SDRDataTable() : base("SDR", "SID", true) { }

            public SDRRow AddSDRRow(SlopeDefinitionRow parentSlopeDefinitionRow, double Length, string Slope, string SlopeType)
            {
                return AddRow(KeyOf(parentSlopeDefinitionRow), Length, Slope, SlopeType);
            }

            protected override DataTable CreateInstance() { return new SDRDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SDRRow(builder); }
        }

        public class SDRRow : LineRow
        {
            internal SDRRow(DataRowBuilder builder) : base(builder) { }

            public string SID { get { return Get<string>("SID"); } set { Set("SID", value); } }
            public string SlopeType { get { return Get<string>("SlopeType"); } set { Set("SlopeType", value); } }
        }

        public class DDLDataTable : LineDataTable<DDLRow>
        {
            public DDLDataTable() : base("DDL", "DID", false) { }

            public DDLRow AddDDLRow(DrainDefinitionRow parentDrainDefinitionRow, double Length, string Slope)
            {
                // Same pattern for drain lines: the parent DrainDefinition row supplies the DID.
                return AddRow(KeyOf(parentDrainDefinitionRow), Length, Slope);
            }

            protected override DataTable CreateInstance() { return new DDLDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DDLRow(builder); }
        }

        public class DDLRow : LineRow
        {
            internal DDLRow(DataRowBuilder builder) : base(builder) { }

            public string DID { get { return Get<string>("DID"); } set { Set("DID", value); } }
        }

        public class DDRDataTable : LineDataTable<DDRRow>
        {
            public DDRDataTable() : base("DDR", "DID", false) { }

            public DDRRow AddDDRRow(DrainDefinitionRow parentDrainDefinitionRow, double Length, string Slope)
            {
                return AddRow(KeyOf(parentDrainDefinitionRow), Length, Slope);
            }

            protected override DataTable CreateInstance() { return new DDRDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DDRRow(builder); }
        }

        public class DDRRow : LineRow
        {
            internal DDRRow(DataRowBuilder builder) : base(builder) { }

            public string DID { get { return Get<string>("DID"); } set { Set("DID", value); } }
        }

        #endregion

        #region Chinage, CoordsGroup, Coords

        /// <summary>
        /// One row per chainage: its areas, the TOP, SLOPE and DRAIN template keys, the centreline
        /// position and direction, and where the left and right drains go (LD, RD: 1 at the toe).
        /// </summary>
        public class ChinageDataTable : TypedDataTable<ChinageRow>
        {
            public ChinageDataTable() : base("Chinage")
            {
                AddColumn("Chainage", typeof(double));
                // The chainage value itself is the primary key, so there is one row per value,
                // matched exactly as a double. It is also the parent key of Coords.Ch_ID.
                SetKey("Chainage");
                AddColumn("Cut", typeof(double), 0.0);
                AddColumn("Fill", typeof(double), 0.0);
                // Template keys have no default, so a new chainage has none. GetParentRow then
                // returns null, and the TID, SID and DID getters throw StrongTypingException until
                // a key is set.
                AddColumn("TID", typeof(string));
                AddColumn("SID", typeof(string));
                AddColumn("DID", typeof(string));
                AddColumn("Subgrade", typeof(double), 0.0);
                AddColumn("BreaklineCut", typeof(double), 0.0);
                AddColumn("BreaklineFill", typeof(double), 0.0);
                AddColumn("Angle", typeof(double), 0.0);
                AddColumn("CLE", typeof(double), 0.0);
                AddColumn("CLN", typeof(double), 0.0);
                // Both drain positions default to 1, the dtDrain row "At toe". The short cast
                // gives the default the column's type.
                AddColumn("LD", typeof(short), (short)1);
                AddColumn("RD", typeof(short), (short)1);
            }

            /// <summary>Adds a chainage; the three template rows stand for their keys (null for none).</summary>
            public ChinageRow AddChinageRow(double Chainage, double Cut, double Fill,
                TopDefinitionRow parentTopDefinitionRow, SlopeDefinitionRow parentSlopeDefinitionRow,
                DrainDefinitionRow parentDrainDefinitionRow, double Subgrade, double BreaklineCut,
                double BreaklineFill, double Angle, double CLE, double CLN, short LD, short RD)
            {
                // Fourteen values in column order. Each template row is reduced to its key, or to
                // DBNull for null.
                return AddRow(Chainage, Cut, Fill, KeyOf(parentTopDefinitionRow), KeyOf(parentSlopeDefinitionRow),
                    KeyOf(parentDrainDefinitionRow), Subgrade, BreaklineCut, BreaklineFill, Angle, CLE, CLN, LD, RD);
            }

            /// <summary>
            /// This is an exact double match: FindByChainage(100.0) finds a row keyed 100.0 but not
            /// one keyed 100.0000001. It returns null when no row matches.
            /// </summary>
            public ChinageRow FindByChainage(double Chainage) { return FindByKey(Chainage); }
            /// <summary>
            /// Rows.Remove deletes and accepts the row at once, and the Cascade rule on
            /// FK_Chinage_Coords deletes that chainage's Coords rows.
            /// </summary>
            public void RemoveChinageRow(ChinageRow row) { Rows.Remove(row); }

            protected override DataTable CreateInstance() { return new ChinageDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ChinageRow(builder); }
        }

        public class ChinageRow : TypedDataRow
        {
            internal ChinageRow(DataRowBuilder builder) : base(builder) { }

            public double Chainage { get { return Get<double>("Chainage"); } set { Set("Chainage", value); } }
            public double Cut { get { return Get<double>("Cut"); } set { Set("Cut", value); } }
            public double Fill { get { return Get<double>("Fill"); } set { Set("Fill", value); } }
            public string TID { get { return Get<string>("TID"); } set { Set("TID", value); } }
            public string SID { get { return Get<string>("SID"); } set { Set("SID", value); } }
            public string DID { get { return Get<string>("DID"); } set { Set("DID", value); } }
            public double Subgrade { get { return Get<double>("Subgrade"); } set { Set("Subgrade", value); } }
            public double Angle { get { return Get<double>("Angle"); } set { Set("Angle", value); } }
            public double CLE { get { return Get<double>("CLE"); } set { Set("CLE", value); } }
            public double CLN { get { return Get<double>("CLN"); } set { Set("CLN", value); } }
            public short LD { get { return Get<short>("LD"); } set { Set("LD", value); } }
            public short RD { get { return Get<short>("RD"); } set { Set("RD", value); } }

            /// <summary>
            /// Each parent lookup returns null when the key is DBNull or when no template has that
            /// key.
            /// </summary>
            public TopDefinitionRow TopDefinitionRow { get { return (TopDefinitionRow)GetParentRow("FK_TopDefinition_Chinage"); } }
            public SlopeDefinitionRow SlopeDefinitionRow { get { return (SlopeDefinitionRow)GetParentRow("FK_SlopeDefinition_Chinage"); } }
            public DrainDefinitionRow DrainDefinitionRow { get { return (DrainDefinitionRow)GetParentRow("FK_DrainDefinition_Chinage"); } }

            /// <summary>
            /// Returns the points whose Ch_ID equals this Chainage, across all survey groups.
            /// </summary>
            public CoordsRow[] GetCoordsRows() { return (CoordsRow[])GetChildRows(FK_Chinage_Coords); }
        }

        /// <summary>A survey group: GL is type 1, FL type 2, progress levels 3 and up.</summary>
        public class CoordsGroupDataTable : TypedDataTable<CoordsGroupRow>
        {
            public CoordsGroupDataTable() : base("CoordsGroup")
            {
                AddColumn("GroupName", typeof(string));
                AddColumn("Type", typeof(short));
                // Type is the key, so each group number exists once, and Coords.Type refers to it.
                SetKey("Type");
            }

            public DataColumn GroupNameColumn { get { return Columns["GroupName"]; } }
            public DataColumn TypeColumn { get { return Columns["Type"]; } }

            public CoordsGroupRow AddCoordsGroupRow(string GroupName, short Type) { return AddRow(GroupName, Type); }
            /// <summary>
            /// Returns null when no group has that type.
            /// </summary>
            public CoordsGroupRow FindByType(short Type) { return FindByKey(Type); }
            /// <summary>
            /// The Cascade rule on FK_CoordsGroup_Coords also deletes the group's points.
            /// </summary>
            public void RemoveCoordsGroupRow(CoordsGroupRow row) { Rows.Remove(row); }

            protected override DataTable CreateInstance() { return new CoordsGroupDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CoordsGroupRow(builder); }
        }

        public class CoordsGroupRow : TypedDataRow
        {
            internal CoordsGroupRow(DataRowBuilder builder) : base(builder) { }

            public string GroupName { get { return Get<string>("GroupName"); } set { Set("GroupName", value); } }
            public short Type { get { return Get<short>("Type"); } set { Set("Type", value); } }
        }

        /// <summary>A surveyed point: chainage, offset from the centreline, level and group.</summary>
        public class CoordsDataTable : TypedDataTable<CoordsRow>
        {
            public CoordsDataTable() : base("Coords")
            {
                // Ch_ID refers to Chinage.Chainage and Type refers to CoordsGroup.Type. There is
                // no primary key, so points are reached through GetCoordsRows or Select rather
                // than Find.
                AddColumn("Ch_ID", typeof(double));
                AddColumn("Offset", typeof(double));
                AddColumn("RL", typeof(double));
                AddColumn("Type", typeof(short));
            }

            public CoordsRow AddCoordsRow(ChinageRow parentChinageRowByFK_Chinage_Coords, double Offset, double RL, CoordsGroupRow parentCoordsGroupRowByFK_CoordsGroup_Coords)
            {
                // Both parents must already be in their tables. A null for either leaves that key
                // DBNull, which the foreign keys accept but the Ch_ID and Type getters reject.
                return AddRow(KeyOf(parentChinageRowByFK_Chinage_Coords), Offset, RL, KeyOf(parentCoordsGroupRowByFK_CoordsGroup_Coords));
            }

            public void RemoveCoordsRow(CoordsRow row) { Rows.Remove(row); }

            protected override DataTable CreateInstance() { return new CoordsDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CoordsRow(builder); }
        }

        public class CoordsRow : TypedDataRow
        {
            internal CoordsRow(DataRowBuilder builder) : base(builder) { }

            public double Ch_ID { get { return Get<double>("Ch_ID"); } set { Set("Ch_ID", value); } }
            public double Offset { get { return Get<double>("Offset"); } set { Set("Offset", value); } }
            public double RL { get { return Get<double>("RL"); } set { Set("RL", value); } }
            public short Type { get { return Get<short>("Type"); } set { Set("Type", value); } }
        }

        #endregion

        #region RecentProjects, dtPrjInfo, dtDrain, ROW

        public class RecentProjectsDataTable : TypedDataTable<RecentProjectsRow>
        {
            public RecentProjectsDataTable() : base("RecentProjects")
            {
                // PrjID is a string here, unlike Project.PrjID. The table has no key, so nothing
                // stops the same project being listed more than once.
                AddColumn("PrjID", typeof(string));
                AddColumn("ProjectName", typeof(string));
                AddColumn("ProjectLocation", typeof(string));
            }

            public RecentProjectsRow AddRecentProjectsRow(string PrjID, string ProjectName, string ProjectLocation)
            {
                return AddRow(PrjID, ProjectName, ProjectLocation);
            }

            public void RemoveRecentProjectsRow(RecentProjectsRow row) { Rows.Remove(row); }

            protected override DataTable CreateInstance() { return new RecentProjectsDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new RecentProjectsRow(builder); }
        }

        public class RecentProjectsRow : TypedDataRow
        {
            internal RecentProjectsRow(DataRowBuilder builder) : base(builder) { }

            public string PrjID { get { return Get<string>("PrjID"); } set { Set("PrjID", value); } }
            public string ProjectName { get { return Get<string>("ProjectName"); } set { Set("ProjectName", value); } }
            public string ProjectLocation { get { return Get<string>("ProjectLocation"); } set { Set("ProjectLocation", value); } }
        }

        /// <summary>Project information kept with the project; PID 1 is the one row the forms use.</summary>
        public class dtPrjInfoDataTable : TypedDataTable<dtPrjInfoRow>
        {
            public dtPrjInfoDataTable() : base("dtPrjInfo")
            {
                // PID is the key, so AdddtPrjInfoRow with a PID already present throws
                // ConstraintException.
                AddColumn("PID", typeof(int));
                SetKey("PID");
                // The defaults fill a row made by NewRow; AdddtPrjInfoRow overwrites all four
                // columns.
                AddColumn("ShowArea", typeof(bool), true);
                AddColumn("Version", typeof(int), 1);
                AddColumn("Remarks", typeof(string), "");
            }

            public dtPrjInfoRow AdddtPrjInfoRow(int PID, bool ShowArea, int Version, string Remarks)
            {
                return AddRow(PID, ShowArea, Version, Remarks);
            }

            /// <summary>
            /// Returns null when no row has that PID.
            /// </summary>
            public dtPrjInfoRow FindByPID(int PID) { return FindByKey(PID); }

            protected override DataTable CreateInstance() { return new dtPrjInfoDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new dtPrjInfoRow(builder); }
        }

        public class dtPrjInfoRow : TypedDataRow
        {
            internal dtPrjInfoRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Only ShowArea has a typed accessor here; PID, Version and Remarks are reachable only
            /// through the DataRow indexer.
            /// </summary>
            public bool ShowArea { get { return Get<bool>("ShowArea"); } set { Set("ShowArea", value); } }
        }

        /// <summary>Drain positions for the chainage grid's LD and RD combo boxes (value ID, text Position).</summary>
        public class dtDrainDataTable : TypedDataTable<dtDrainRow>
        {
            public dtDrainDataTable() : base("dtDrain")
            {
                AddColumn("ID", typeof(short));
                // ID is the key and holds the LD and RD values, 1 and 0, that the dtDrain property
                // seeds.
                SetKey("ID");
                AddColumn("Position", typeof(string));
            }

            /// <summary>
            /// Literal IDs such as 1 convert implicitly to short. An ID already present throws
            /// ConstraintException.
            /// </summary>
            public dtDrainRow AdddtDrainRow(short ID, string Position) { return AddRow(ID, Position); }

            protected override DataTable CreateInstance() { return new dtDrainDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new dtDrainRow(builder); }
        }

        public class dtDrainRow : TypedDataRow
        {
            internal dtDrainRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>Point list layout (point number, northing, easting, elevation) the run clones.</summary>
        public class ROWDataTable : TypedDataTable<ROWRow>
        {
            public ROWDataTable() : base("ROW")
            {
                // The table has no key or defaults, and ROWRow adds no accessors, so values are
                // read and written through the DataRow indexer.
                AddColumn("POINT", typeof(int));
                AddColumn("NORTHING", typeof(double));
                AddColumn("EASTING", typeof(double));
                AddColumn("ELEVATION", typeof(double));
            }

            /// <summary>
            /// Clone goes through CreateInstance, so a cloned point list is again a ROWDataTable
            /// with these four columns.
            /// </summary>
            protected override DataTable CreateInstance() { return new ROWDataTable(); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ROWRow(builder); }
        }

        public class ROWRow : TypedDataRow
        {
            internal ROWRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion
    }
}
