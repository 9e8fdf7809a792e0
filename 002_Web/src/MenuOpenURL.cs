/*
 * Maps each Url value to a URL string looked up by key in the text master data, then opens it with
 * Application.OpenURL. The help and contact entries send a telemetry scene record first. The
 * contact entry fills the template with the user's unique id, the app version and the data
 * version. Open and OpenArgumentUrl are static, and the constructor does nothing.
 */
using UnityEngine;

public class MenuOpenURL {
	public enum Url {
		OptionHelp,
		GachaLaw,
		InheritanceHelp,
		InheritanceAgreement,
		PurchaceHelp,
		ContactUs,
		PrivacyPolicy,
		License,
		TermsOfSurvice,
	};

	public MenuOpenURL(Transform parent) {
	}

	static public void Open( Url id ) {
		string url = string.Empty;
		switch( id ) {
		case Url.OptionHelp:
			Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuHelp);
			url = MixedTextMasterData.GetValue("MenuOptionHelpURL");
			break;
		case Url.GachaLaw:
			url = MixedTextMasterData.GetValue("MenuGachaLawURL");
			break;
		case Url.InheritanceHelp:
			url = MixedTextMasterData.GetValue("MenuInheritanceHelpURL");
			break;
		case Url.InheritanceAgreement:
			url = MixedTextMasterData.GetValue("MenuInheritanceAgreementURL");
			break;
		case Url.PurchaceHelp:
			url = MixedTextMasterData.GetValue("MenuPurchaseHelpURL");
			break;
		case Url.ContactUs:
			Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuSupportCenter);
			// Format indices 0, 1 and 2 receive the unique id, app version and data version, in
			// that order.
			url = string.Format(MixedTextMasterData.GetValue("MenuContactUsURL"),
				Singleton<UserIdentifier.Body>.Instance.uniqueId_, Application.version, WebOperator.DataVersion);
			break;
		case Url.PrivacyPolicy:
			url = MixedTextMasterData.GetValue("MenuPrivacyPolicyURL");
			break;
		case Url.License:
			url = MixedTextMasterData.GetValue("MenuLisenceURL");
			break;
		case Url.TermsOfSurvice:
			url = MixedTextMasterData.GetValue("MenuTermsOfServiceURL");
			break;
		default:
			// A value with no case returns without opening anything.
			return;
		}

		OpenArgumentUrl(url);
	}

	static public void OpenArgumentUrl(string url) {
		Application.OpenURL(url);
	}
}
