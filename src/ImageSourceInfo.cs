#region Using directives

using System;
using Pridavex.GarneMex.API.Model;

#endregion

internal sealed class ImageSourceInfo
{
    #region Fields

    readonly String _key;
    readonly UserImageSource _source;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// The key is required, and null or empty throws. The
    /// source may be null.
    /// </summary>
    public ImageSourceInfo(String key, UserImageSource source)
    {
        if(String.IsNullOrEmpty(key))
        {
            throw new ArgumentNullException("originUrl");
        }

        _key = key;
        _source = source;
    }

    #endregion

    public String GetKey()
    {
        return _key;
    }

    public UserImageSource GetSource()
    {
        return _source;
    }
}
