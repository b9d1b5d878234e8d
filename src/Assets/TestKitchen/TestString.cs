/*
 * Extracts digit-only IDs from a sample tagged string and logs each one at error level. It takes
 * the span from the first "<a>" to the end of the last "<b>" and splits it on "<b>". From each
 * piece it strips everything between the first '<' and the last '>', then keeps only the digits.
 */
using UnityEngine;

public class TestString : MonoBehaviour {

	void Start () {
		string facebookFriends = "111222333<a>abcde<b><c>123<c><a>12<b><a>345<b><a>12443453fefefbtrtb<b>44455566";
		int startPos = facebookFriends.IndexOf("<a>");
		int endPos = facebookFriends.LastIndexOf("<b>");
		string middlePart = facebookFriends.Substring(startPos, endPos -  startPos + "<b>".Length);
		string[] friendIds = middlePart.Split(new string[]{"<b>"}, System.StringSplitOptions.RemoveEmptyEntries );
		for(int i = 0; i < friendIds.Length; i++){
			int openPos = friendIds[i].IndexOf("<");
			int closePos = friendIds[i].LastIndexOf(">");
			// "<a>345" becomes "345", while "<a>abcde" leaves no digits and yields an empty ID.
			char[] fromString = friendIds[i].Remove(openPos, closePos - openPos + 1).ToCharArray();
			string toString = string.Empty;
			for(int j = 0; j < fromString.Length; j++){
				if(char.IsDigit(fromString[j])){
					toString = toString.Insert(toString.Length, fromString[j].ToString());
				}
			}
			friendIds[i] = toString;
			Debug.LogError(friendIds[i]);
		}
	}

	// Update is called once per frame
	void Update () {}
}
