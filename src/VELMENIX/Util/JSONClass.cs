namespace VELMENIX.Util
{
    /// <summary>
    /// The name the store's JSON storage (AlbeTix.Store.StorageSJSON) uses for an object.
    /// </summary>
    public class JSONClass : JSONObject
    {
    }
}
