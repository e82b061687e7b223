using UnityEngine;

public class TableRules : MonoBehaviour {

	public GameObject mRulesDlg;

	/// <summary>
	/// The labels are filled before activation, so the dialog never shows another table's rules.
	/// </summary>
	public void showRules(long bootAmount, long potLimit, int maxBet, bool isNoLimitTable, bool isFastTable) {
		setText("boot_value", bootAmount.ToString());
		setText("potlimit_value", potLimit.ToString());
		setText("maxbet_value", maxBet.ToString());
		setText("type_value", (isNoLimitTable ? "No Limit" : "Limit") + ", " + (isFastTable ? "Fast" : "Normal"));
		mRulesDlg.SetActive(true);
	}

	public void hideRules() {
		mRulesDlg.SetActive(false);
	}

	void setText(string childName, string text) {
		mRulesDlg.transform.FindChild(childName).GetComponent<UILabel>().text = text;
	}
}
