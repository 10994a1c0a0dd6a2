/*
 * Builds a Graph API picture path for a user ID, adding width, height and type parameters only
 * when they are given.
 */
using UnityEngine;

public class Util : ScriptableObject
{
    public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
        string url = string.Format("/{0}/picture", facebookID);
        string query = width.HasValue ? "&width=" + width.ToString() : string.Empty;
        query += height.HasValue ? "&height=" + height.ToString() : string.Empty;
        query += type != null ? "&type=" + type : string.Empty;
        if (query != string.Empty)
        {
            // Example: ID "42" with 128 and 128 gives "/42/picture?g&width=128&height=128"; with
            // no options it stays "/42/picture".
            url = url + "?g" + query;
        }

        return url;
    }
}
