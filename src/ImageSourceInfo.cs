#region Using directives

using System;
using Pridavex.GarneMex.API.Model;

#endregion

internal sealed class ImageSourceInfo
{
    #region Fields

    readonly String _originUrl;
    readonly UserImageSource _compare;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    /// The origin URL is required because it serves as the key, and null or empty throws. The
    /// source may be null.
    /// </summary>
    public ImageSourceInfo(String originUrl, UserImageSource compare)
    {
        if(String.IsNullOrEmpty(originUrl))
        {
            throw new ArgumentNullException("originUrl");
        }

        _originUrl = originUrl;
        _compare = compare;
    }

    #endregion

    public String GetKey()
    {
        return _originUrl;
    }

    public UserImageSource GetSource()
    {
        return _compare;
    }
}
