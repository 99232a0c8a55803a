/*
 * Works on the permission-rule table for one AuthType. Opening the recordset ANDs a Type condition
 * onto any existing filter. New rows start enabled and carry that type. Each added, modified or
 * deleted record is logged, and each save invalidates the config's users. Static helpers list a
 * type's permission values, collect elements through a per-type definition, and load all rules of
 * a type sorted by name. Attribute values are loaded once through a callback and kept per
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using ValroVex.Security;
using ValroVex.Threading;

namespace ValroVex.EDM
{
	internal sealed class AuthRules : EDMRecordset<AuthRules, AuthRulesRecord>
	{
		public const string _TABLE_ = "Auth_Rules";

		/// <summary>
		/// Per-instance cache keyed "{defType}.{attribute}"; no code here removes entries.
		/// </summary>
		private readonly Dictionary<string, IItemData> m_attributeValues = new Dictionary<string, IItemData>();

		public AuthRules(AuthType type, EDMConfig config = null)
			: base(config, _TABLE_)
		{
			IdColumn = "ID_Rec";
			GuidColumn = "GUID";
			NameColumn = "Name";
			Type = type;
		}

		public AuthType Type { get; }

		protected override void OnOpening(TaskControl tc)
		{
			base.OnOpening(tc);
			// The Type condition is ANDed in front of m_filter, so a filter the caller set still
			// applies but can never return rules of another type.
			m_filter = Data.QueryExpression.Concat(
				(string)new Data.QueryCondition(null).SetColumn("Type", Data.QueryOperator.Equal, (Any)Type, default(Any), null),
				m_filter, Data.QueryJunction.And);
		}

		protected override void OnRowCreating(DataTableNewRowEventArgs e)
		{
			base.OnRowCreating(e);
			AuthRulesRecord row = this[e.Row];
			row.Enabled = true;
			row.Type = Type;
		}

		public static IItemData EnumeratePermissions(AuthType type)
		{
			ItemData items = ItemData.NewBranch(null, null);
			// Permission values come from the enum type that the EnumType attribute ties to the
			// AuthType. Each display text is the value's first EnumString, or else its string
			// form.
			foreach (Any value in EnumExtensions.EnumerateValues<Any>(EnumTypeAttribute.TypeOf<AuthType>(type), true))
			{
				items.Add(value, EnumStringAttribute.FirstStringOf<object>(value.Value, null) ?? (string)value);
			}
			return items;
		}

		public IItemData EnumeratePermissions()
		{
			return EnumeratePermissions(Type);
		}

		internal IItemData GetAttributeValues<TAttribute>(AuthDefType type, TAttribute attribute, Func<EDMConfig, TAttribute, IItemData> onLoad)
		{
			if (IsDisposed)
				return null;

			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				{
					EDMConfig config = Config;
					EDMConfigExtensions.NotExistsException(config);
					string key = string.Format("{0}.{1}", type, attribute);
					IItemData values;
					// For example, AuthDefType Apps with attribute X gives key "Apps.X". A cached
					// entry returns without calling onLoad. A null from onLoad is stored as an
					// empty branch, so it is not loaded again.
					if (m_attributeValues.TryGetValue(key, out values))
						return values;

					values = onLoad(config, attribute) ?? ItemData.NewBranch(null, null);
					m_attributeValues.Add(key, values);
					return values;
				}
			}
			catch (Exception ex)
			{
				// If the config check or onLoad throws, nothing is cached and null is returned, so
				// a later call tries again.
				Fault.Catch(ex, new Any[0]);
				return null;
			}
		}

		private static IAuthDefinition Definition(AuthType type, AuthElementsType elementsType)
		{
			// The Users element type wins whatever the AuthType. Types without a definition give
			// null, which CollectElements passes on through ?..
			if (elementsType == AuthElementsType.Users)
				return new AuthUsers();

			switch (type)
			{
				case AuthType.Apps:
					return new AuthApps();
				case AuthType.Archivi:
					return new AuthArchivi();
				default:
					return null;
			}
		}

		public static IItemData CollectElements(EDMConfig config, AuthType type, AuthElementsType elementsType)
		{
			if (!EDMConfigExtensions.CheckExists(config))
				return null;

			return Definition(type, elementsType)?.CollectElements(config, AuthDefCollect.All);
		}

		public IItemData CollectElements(AuthElementsType elementsType)
		{
			if (!IsDisposed)
				return CollectElements(Config, Type, elementsType);

			return null;
		}

		public Image CustomIcon(ItemIconType type, bool large)
		{
			if (Type == AuthType.Archivi)
				return DbElenco.CustomIcon(type, large);

			return null;
		}

		protected override void OnLog(AuthRulesRecord record, DataRowState state)
		{
			// Every entry uses the ChangeMode action. States other than Added, Modified and
			// Deleted log nothing.
			void LogOperation(AlbenixLogOperation operation, string message)
			{
				Config.Log(AlbenixLogAction.ChangeMode, operation, message);
			}

			switch (state)
			{
				case DataRowState.Added:
					LogOperation(AlbenixLogOperation.Create, "Creata regola permessi " + record.Name);
					return;
				case DataRowState.Modified:
					LogOperation(AlbenixLogOperation.Update, "Modificata regola permessi " + record.Name);
					return;
				case DataRowState.Deleted:
					LogOperation(AlbenixLogOperation.Delete, "Eliminata regola permessi " + record.Name);
					return;
			}
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			Config.InvalidateUsers();
		}

		public static AuthRulesRecord[] LoadRules(AuthType type, EDMConfig config = null)
		{
			try
			{
				using (Fault.ActionThrow(SeverityLevel.Warning))
				using (AuthRules rules = new AuthRules(type, config))
				{
					// Rows are copied with ToArray before the using disposes the recordset. Any
					// failure is reported and gives null instead of an array.
					rules.Sequential = true;
					rules.Sort = "Name";
					rules.Open(null, false);
					return rules.ToArray();
				}
			}
			catch (Exception ex)
			{
				Fault.Catch(ex, new Any[0]);
				return null;
			}
		}
	}
}
