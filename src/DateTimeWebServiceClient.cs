/*
 * Fetches the current time from a web endpoint with a GET request and passes it to the caller. The
 * JSON reply's "time" field is parsed exactly as yyyy/MM/dd HH:mm:ss under en-US. A value that
 * does not match yields DateTime.MinValue with a null error. On an HTTP error the callback gets
 * DateTime.MinValue and an error with Code -1.
 */
using System;
using System.Globalization;

using UnityEngine;

using VELMENIX.Util;

public class DateTimeWebServiceClient : MonoBehaviour
{
	[SerializeField]
	private string m_server = "http://social.example";
	
	[SerializeField]
	private string m_getTimeUrl = "GetTime.aspx";
	
	private DateTime Deserialize(string s)
	{
		DateTime t = DateTime.MinValue;

		CultureInfo provider = CultureInfo.CreateSpecificCulture("en-US");
		DateTimeStyles dateTimeStyle = DateTimeStyles.None;
		string[] formats = new string[] { "yyyy/MM/dd HH:mm:ss" };
		
		DateTime.TryParseExact(s, formats, provider, dateTimeStyle, out t);
		
		return t;
	}
	
	public void GetTime(Action<DateTime, VELMENIXError> callback)
	{
		HttpRequest request = new HttpRequest(m_server + "/" + m_getTimeUrl);
		
		StartCoroutine(request.Get(delegate( WWW www )
		{
			VELMENIXError wwwError = null;
			
			DateTime now = DateTime.MinValue;
			
			if (string.IsNullOrEmpty(www.error))
			{
				JSONNode response = JSON.Parse(www.text);
				now = Deserialize((string)response["time"]);
			}
			else
			{
				wwwError = new VELMENIXError();
				wwwError.Code = -1;
				wwwError.Message = www.error;
			}
			
			callback(now, wwwError);
		}));
	}
}
