/// <summary>
/// Callbacks for payment, game visibility and preset-user outcomes, each taking a message string.
/// </summary>
interface IFabzatListener {
	void OnPaymentCompleted(string msg);
	void OnPaymentCanceled(string msg);
	void OnGameHidden(string msg);
	void OnGameShown(string msg);
	void OnPresetUserFailed(string msg);
	void OnPresetUserSucceed(string msg);
}
