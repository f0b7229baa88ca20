/*
 * Fills in the player's country when the role has none. After a one-second pause it starts the
 * device location service and waits up to twenty seconds for it. It takes one latitude and
 * longitude reading and sends it to a reverse-geocoding web service. It then scans the XML reply
 * for the country address component and passes that component's short name to
 * JsonSlot_RoleSync.RoleSetString, but only when the country table holds a matching Name_Code.
 */
using UnityEngine;
using System.Collections;
using System.Xml;

public class AutoChooseCountry : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		ChooseCountry();
	}
	
	public void ChooseCountry () {
        // A role whose country code is neither empty nor "0" already has a country, so no lookup
        // starts.
        string countryCode = Project2App.instance.roleSystem.GetRoleData().baseRoleData.country;
        if (countryCode != string.Empty && countryCode != "0")
        {
            return;
        }
        StartCoroutine(getCoordinates());
    }

	IEnumerator getCoordinates() {
        //先停下自動GPS更新，必須等待1秒鐘以上才可準確更新。
        yield return new WaitForSeconds(1);
        DalvitixDebug.Log(MsgLv.ENUM_MainScene, "------------ 開始自動查詢國家");
        Input.location.Start ();
		int waiTime = 20;
		// Polls once a second while the service is initializing. waiTime counts down from 20, so
		// after twenty waits it is 0 and the check below treats the attempt as a timeout and stops
		// the service.
		while (Input.location.status == LocationServiceStatus.Initializing && waiTime > 0) {
			waiTime--;
			yield return new WaitForSeconds (1);
		}
		if (waiTime < 1 || Input.location.status == LocationServiceStatus.Failed) {
			Input.location.Stop ();
			Debug.LogError ("------------location service failed");
			yield break;
		}

		float latitude = Input.location.lastData.latitude;
		float longitude = Input.location.lastData.longitude;
		Input.location.Stop ();

		// Get the reverse location data.
		WWW www = new WWW("https://maps.googleapis.com/maps/api/geocode/xml?latlng=" + latitude + "," + longitude + "&sensor=true");
		yield return www;
		if( www.error != null ) {
			Debug.LogError("------------www map data error : " + www.error);
			yield break;
		}
		// Parse the returned XML.
		XmlDocument reverseGeocodeResult = new XmlDocument();
		reverseGeocodeResult.XmlResolver = null;
		reverseGeocodeResult.LoadXml(www.text);
		if (reverseGeocodeResult.GetElementsByTagName("status").Item(0).ChildNodes.Item(0).Value != "OK") {
			string msg = string.Format("------------ unity平台上查詢不到國家 reverse xml error :{0},latitude = {1}, longitude= {2} ",reverseGeocodeResult.GetElementsByTagName("status").Item(0).ChildNodes.Item(0).Value,latitude,longitude);
			DalvitixDebug.Log(MsgLv.ENUM_MainScene, msg);
			yield break;
		}
		string countryCode2 = null;
		bool countryFound = false;
		// Only the first result element is scanned. short_name is overwritten for each
		// address_component, and the scan stops after the component whose type is country, so
		// countryCode2 then holds that component's short name.
		XmlNodeList resultXmlNodeList = reverseGeocodeResult.GetElementsByTagName ("result").Item (0).ChildNodes;
		foreach (XmlNode eachAdressComponent in resultXmlNodeList  ) {
			if (eachAdressComponent.Name == "address_component"){
				foreach(XmlNode eachAddressAttribute in eachAdressComponent.ChildNodes){
					if(eachAddressAttribute.Name == "short_name"){
						countryCode2 = eachAddressAttribute.FirstChild.Value;
					}
					if(eachAddressAttribute.Name == "type" && eachAddressAttribute.FirstChild.Value == "country"){
						countryFound = true;
					}
				}
				if(countryFound){
					break;
				}
			}
		}
		if (countryFound && countryCode2 != null) {
			DalvitixDebug.Log (MsgLv.ENUM_MainScene, "------------ 自動抓取玩家國家 Country Code : " + countryCode2);
			GameDataDB.CountryDB.ResetByOrder ();
			// The code is stored only when some table entry has the same Name_Code. The coroutine
			// ends at the first match, and an unknown code is dropped without a log.
			for (int iNo = 0; iNo < GameDataDB.CountryDB.GetDataSize(); iNo++) {
				S_Country_Tmp countryData = GameDataDB.CountryDB.GetDataByOrder();
				if(countryData.Name_Code == countryCode2){
					JsonSlot_RoleSync.RoleSetString (ENUM_RoleSyncType.ENUM_RoleSyncType_Country, countryCode2);
					yield break;
				}
			}
		}
	}
}
