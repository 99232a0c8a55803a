/*
 * Defines a Fascicolo archive on top of Archivio that labels itself "Fascicolo", describes each
 * row by its primary-key columns, and supplies default sorting and layout. On opening, if no sort
 * is set and no single row is being opened, it reads the recordset schema and sorts ascending on
 * every column not flagged by IsSysObjectName. Its private layout applies the same test to hide
 * those flagged columns once the source is open.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValroVex.Data;
using ValroVex.DB;
using ValroVex.Threading;

namespace ValroVex.EDM
{
    ///////////////////////////////////////////////////////////////////////////
    // Fascicolo
    ///////////////////////////////////////////////////////////////////////////
    internal class Fascicolo : Archivio<Fascicolo, FascicoloRecord>
    {
        //===================================================================
        // Fascicolo::Constructor
        //-------------------------------------------------------------------
        public Fascicolo(string seriale, EDMConfig config = null) 
            : base(seriale, config)
        {
        }

        //===================================================================
        // Fascicolo::Constructor
        //-------------------------------------------------------------------
        public Fascicolo(DbElencoRecord info, EDMConfig config = null) 
            : base(info, config)
        {
        }

        //===================================================================
        // Fascicolo::OnInit
        //-------------------------------------------------------------------
        protected override void OnInit()
        {
            // Assigned before base.OnInit is called, so the value is already set while base
            // initialization runs.
            m_desc = "Fascicolo";
			base.OnInit();
        }

        //===================================================================
        // Fascicolo::OnGetDescrizioneColumns
        //-------------------------------------------------------------------
        protected override string[] OnGetDescrizioneColumns()
        {
            // Collects primary-key column names in PrimaryKey order; with an empty key the result
            // is an empty array.
            List<string> cols = new List<string>();

            foreach (DataColumn col in PrimaryKey)
                cols.Add(col.ColumnName);

            return cols.ToArray();
        }

        //===================================================================
        // Fascicolo::OnOpening
        //-------------------------------------------------------------------
        protected override void OnOpening(TaskControl tc)
        {
            // Base opening runs first, so the default sort below is built only if m_sort is still
            // empty afterwards.
            base.OnOpening(tc);

            // Skipped when a sort already exists or when a single row is being opened.
            if (m_sort.IsNullOrEmpty(true) && !IsOpenRow)
            {
                tc.Update("Ordinamento fascicolo");
                QuerySort sort = new QuerySort();
                // The schema is looked up by m_info.SysSeriale.
                var schema = RecordsetSchema.Read(Database, m_info.SysSeriale);

                // Columns keep schema order; for example, with columns A, a flagged column and B,
                // the sort becomes A ascending then B ascending.
                foreach (RecordsetColumn col in schema.Columns)
                    if (!col.ColumnName.IsSysObjectName())
                        sort.Add(col.ColumnName, QueryDirection.Asc);

                // The explicit string conversion stores the sort in the form m_sort holds.
                m_sort = (string)sort;
            }
        }

        //===================================================================
        // Fascicolo::EnableLayout
        //-------------------------------------------------------------------
        public override void EnableLayout(RowsetLayout layout = null)
        {
            // A caller-supplied layout is used as given; only null falls back to FascicoloLayout.
            base.EnableLayout(layout ?? new FascicoloLayout(this));
        }

        ///////////////////////////////////////////////////////////////////////
        // Fascicolo::FascicoloLayout
        ///////////////////////////////////////////////////////////////////////
		private class FascicoloLayout : Fascicolo.BaseLayout
		{
            //===============================================================
            // Fascicolo::FascicoloLayout::Constructor
            //---------------------------------------------------------------
            public FascicoloLayout(Fascicolo fascicolo) : base(fascicolo)
            {
            }

            //===============================================================
            // Fascicolo::FascicoloLayout::OnLoad
            //---------------------------------------------------------------
			protected override void OnLoad()
			{
                // When the source is not open, column visibility is left unchanged.
                if (Source.IsOpen)
                    foreach (IColumnLayout layout in this)
                        layout.IsVisible = !layout.Column.ColumnName.IsSysObjectName();
			}
		}
	}
}
