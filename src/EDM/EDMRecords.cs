/*
 * Provides a record base that carries its recordset's EDMConfig, the Mail_Accounts recordset, and
 * a TSID manager whose login turns TSID error codes into authentication errors.
 */
using ValroVex.OS;
using ValroVex.Remote;
using ValroVex.Security;
using System.Xml.Serialization;

namespace ValroVex.EDM
{
#region EDMRecord EDMRecordset
/// <summary>
/// Each record takes the Config of the recordset it is attached to, or null when Source is null,
/// and hands it on to copies, so HasConfig shows whether that recordset had one.
/// </summary>
public abstract class EDMRecord<TRecordset, TRecord> : ValroVex.DB.Record<TRecordset, TRecord> where TRecordset : EDMRecordset<TRecordset, TRecord> where TRecord : EDMRecord<TRecordset, TRecord>, new() {
public EDMConfig Config { get; private set; }
protected override void OnPostAttach() {
	base.OnPostAttach();
	Config = Source?.Config;
}
protected virtual bool HasConfig {
	get { return Config != null; }
}
protected override void OnPostCopy(TRecord target) {
	base.OnPostCopy(target);
	target.Config = Config;
}
} // EDMRecord class
#endregion
#region recordsets
internal sealed class MailAccounts : EDMRecordset<MailAccounts, MailAccountsRecord> {
public const string _TABLE_ = "Mail_Accounts";
/// <summary>
/// Rows are identified by AccId and named by AccName.
/// </summary>
public MailAccounts(EDMConfig config = null) : base(config, _TABLE_) { IdColumn = "AccId"; NameColumn = "AccName"; }
} //  MailAccounts class
#endregion
#region TSID
internal sealed class QuamezoTsid : TsidManager {
public const string GdprInfo = "https://gdpr.example/info/quamezo";
public QuamezoTsid(bool stage = false) : base(_Args(stage)) { }
private static TsidManager.Args _Args(bool stage) {
	return new TsidManager.Args { Stage = stage, Caller = "EXTERNAL\\ARCHIVIAPLUS",
		AesKey = stage ? "".Decrypt() : "".Decrypt(),
		AesIv = stage ? "<AES_IV_PLACEHOLDER>".Decrypt() : "".Decrypt()
	};
}
/// <summary>
/// TsidException codes are translated. The five credential codes become LoginFailed, three codes
/// map one to one, and any other code becomes TsidFailed with the original message. Each one goes
/// through Fault.Catch, and null is returned if that call returns.
/// </summary>
public override ITsid Login(string email, string password) {
	void _Catch(AuthExceptionCode _code) { Fault.Catch(new AuthException(_code)); }
	try {
		using (Fault.ActionThrow())
			return base.Login(email, password);
	} catch (TsidException ex) {
		switch (ex.Code) {
		case TsidExceptionCode.INVALID_EMAIL:
		case TsidExceptionCode.INVALID_LOGIN:
		case TsidExceptionCode.INVALID_PASSWORD:
		case TsidExceptionCode.LOGIN_FAILED:
		case TsidExceptionCode.ACCESS_DENIED:
			_Catch(AuthExceptionCode.LoginFailed);
			break;
		case TsidExceptionCode.USER_NOT_ENABLED: // The user is not enabled.
			_Catch(AuthExceptionCode.UserNotEnabled);
			break;
		case TsidExceptionCode.PASSWORD_EXPIRED: // The password is expired
			_Catch(AuthExceptionCode.PasswordExpired);
			break;
		case TsidExceptionCode.ERR_TIMED_OUT: // The login operation is timed out
			_Catch(AuthExceptionCode.LoginTimedOut);
			break;
		default:
			Fault.Catch(new AuthException(AuthExceptionCode.TsidFailed, ex.Message));
			break;
		}
		return null;
	}
}
}
#endregion
} // namespace ValroVex.EDM
