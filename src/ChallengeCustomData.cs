/*
 * Holds the two players' bikes, times and match version for a challenge, and converts them to and
 * from a JSON string with the VELMENIX JSON classes. Bikes are sent as integer enum values, so
 * both ends must use the same eBike numbering.
 */
using UnityEngine;


#region CUSTOM_DATA
public class ChallengeCustomData {
    public eBike p1_bike;
	public eBike p2_bike;
	public float p1_time;
	public float p2_time;
	public float match_version;
}
	
// Serialize: ChallengeCustomData -> ChallengeCustomDataSerializer -> ChallengeCustomDataSerialized
// Deserialize: ChallengeCustomDataSerialized -> ChallengeCustomDataSerializer -> ChallengeCustomData
public class ChallengeCustomDataSerializer {	
	
	public string Serialize (ChallengeCustomData customdata){

		VELMENIX.Util.JSONNode node = new VELMENIX.Util.JSONObject();
	
		node["p1_bike"] = (int) customdata.p1_bike;
		node["p2_bike"] = (int) customdata.p2_bike;
		node["p1_time"] = customdata.p1_time;
		node["p2_time"] = customdata.p2_time;
        node["match_version"] = customdata.match_version;
	
		return node.ToString();
	}

	public ChallengeCustomData Deserialize(string customdata){
		ChallengeCustomData result = new ChallengeCustomData();
		
		// All five keys are read. Bike numbers are cast back without a range check, so an unknown
		// number becomes an eBike value with no named member.
		VELMENIX.Util.JSONNode node = VELMENIX.Util.JSON.Parse(customdata);
		
		int p1_bike_id = (int) node["p1_bike"];
		
		result.p1_bike = (eBike) p1_bike_id;				
		int p2_bike_id = (int) node["p2_bike"];
		result.p2_bike = (eBike) p2_bike_id;				
		result.p1_time = (float) node["p1_time"];
		result.p2_time = (float) node["p2_time"];
		result.match_version = (float) node["match_version"];

		return result;
	}
}
#endregion
