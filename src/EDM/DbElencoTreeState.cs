/*
 * Keeps the open state of tree branches in a per-user ini file under the Profili path. The file is
 * keyed by each branch's Guid value in the TreeState section. It loads lazily on first access, and
 * Refresh drops it so the next access reloads it.
 */
using ValroVex.Data;
using ValroVex.OS;

namespace ValroVex.EDM
{
    sealed internal class DbElencoTreeState : IItemBranchesState
    {
        readonly EDMConfig m_config;
        ConfigIni m_ini;

        public DbElencoTreeState(EDMConfig config)
            => m_config = config;

        public void Refresh()
        {
            m_ini = null;
        }

        bool CheckArea(IItemData data)
        {
            // Only branch items whose value is a Guid are tracked. For any other item the getter
            // returns false and the setter does nothing.
            if (data == null || !data.IsBranch || !data.Value.IsGuid) return false;

            if (m_ini != null) return true;
            if (!m_config.CheckLogin()) return false;

            m_ini = new ConfigIni(m_config.DefaultPath(EDMDefaultPath.Profili).Append(m_config.User.FileId + "_Elenco.ini"));
            using (Fault.ActionNone()) m_ini.Load();

            return true;
        }

        public bool this[IItemData data]
        {
            get { return CheckArea(data) && (bool)m_ini.Section("TreeState").GetValue((string)data.Value); }

            set
            {
                if (!CheckArea(data)) return;

                try
                {
                    // True stores 1, while false stores Any.Null rather than 0. The file is saved
                    // on every change.
                    m_ini.Section("TreeState").SetValue((string)data.Value, value ? (Any)1 : Any.Null);
                    m_ini.Save();
                }
                catch { }
            }
        }
    }
}
