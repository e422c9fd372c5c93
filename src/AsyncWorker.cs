using System;
using System.Linq;
using System.Net;
using System.IO;

/// <summary>
/// Script en carga de verificar la conexion a Internet o Ping
/// </summary>
public class AsyncWorker
{

    public bool DoWork(string url)
    {

        string html = GetHtmlFromUri(url);

        // An empty result means the request failed or did not return 2xx.
        if (html == string.Empty)
            return false;

        // The marker must appear within the first 80 characters that were read.
        if (!html.Contains("schema.org/WebPage"))
            return false;

        return true;
    }



    public string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Only 200 to 298 count as success. Anything else returns an empty string.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader sr = new StreamReader(resp.GetResponseStream()))
                    {
                        //We are limiting the array to 80 so we don't have
                        //to parse the entire html document
                        char[] cs = new char[80];
                        // Read may return fewer than 80 chars, and the unfilled slots stay as '\0'
                        // and are still appended.
                        sr.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            return string.Empty;
        }
        return html;
    }
}
