/*
 * Holds one column = value assignment. The column name is kept in a QueryParam set as an object
 * name and the value in Param. Set and OnParse fill both, and FixByDataType or FixByRecordset
 * convert the value to the column's data type. ToString writes column, equals sign and value.
 */
using System;

namespace ValroVex.Data
{
	internal sealed class QueryAssignment : Query
	{
		#region Private members / Ausiliari

		private readonly QueryParam     m_column = new QueryParam();

		#endregion

		/// <summary>
		/// Param must exist before Set runs because Set writes into it; a null source gives an
		/// empty assignment.
		/// </summary>
		public QueryAssignment(QueryAssignment assignment = null)
		{   Param = new QueryParam();
			Set(assignment);
		}

		public string Column
		{
			get { return (string)m_column.Value; }
			set { m_column.SetObjectName(value); }
		}

		public QueryParam Param { get; }

		/// <summary>
		/// Without an explicit type the value's own data type is used. Returns the type applied, or
		/// null when none is known and nothing is converted.
		/// </summary>
		public Type FixByDataType(Type type=null)
		{
			if (type == null)
				type = Param.DataValueType;

			if (type != null)
				Param.ConvertDataValueTo(type);

			return type;
		}

		public bool IsUsingRecordset(Rowset rs) => m_column.IsColumnOf(rs);

		/// <summary>
		/// Returns null when FixColumnByRecordset gives a negative index; otherwise converts the
		/// value to that column's DataType.
		/// </summary>
		public Type FixByRecordset(Rowset rs)
		{
			Type    type = null;
			int     iColumn = m_column.FixColumnByRecordset(rs);

			if (iColumn >= 0)
				type = FixByDataType(rs.Columns[iColumn].DataType);

			return type;
		}

		public QueryAssignment Set(string column="", QueryParam param=null, Type type=null)
		{   Column = column;
			Param.Set(param);
			FixByDataType(type);
			return this;
		}

		public QueryAssignment Set(System.Data.DataColumn dc, QueryParam param=null)
		{
			bool    ok = (dc != null);

			return Set(ok ? dc.ColumnName : "", param, (ok ? dc.DataType : null));
		}

		/// <summary>
		/// Copies column and value but passes no type, so FixByDataType falls back to the copied
		/// value's own type.
		/// </summary>
		public QueryAssignment Set(QueryAssignment assignment)
		{
			return
				(assignment == null ? Set() :
										   Set(assignment.Column,
											   assignment.Param));
		}

		public override void Clear() => Set();

		public QueryAssignment Clone() => new QueryAssignment(this);

		public QueryAssignment SetDataValue(string column = "", Any value = default(Any), Type type = null) =>
			Set(column, new QueryParam().SetDataValue(value), type);

		public QueryAssignment SetColumn(System.Data.DataColumn dc, Any value = default(Any)) =>
			Set(dc, new QueryParam().SetDataValue(value));


		/// <summary>
		/// An empty parser leaves the assignment cleared; a column without "=" and a following
		/// token throws through _IncompleteException.
		/// </summary>
		protected override void OnParse(StringParser sp)
		{
			if (!sp.Next())
				return;

			m_column.SetObjectName(sp.Current.Text);

			_IncompleteException(_Skip(sp, _EQUAL_) && sp.Next(), "Assegnazione");

			using (Fault.ActionNone())
				Param.Parse(sp.Current.Text);
		}

		public override string ToString(QueryView view) => SqlConcat(m_column.ToString(view), _EQUAL_, Param.ToString(view));
	}
}
