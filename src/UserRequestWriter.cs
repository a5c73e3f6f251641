/*
 * A POST request carrying a user picture. SetImage encodes a WriteableBitmap or an XNA Texture2D
 * to a Base64 string through JPGC at the given width and height, and records the UserPicture
 * value. The result is kept alongside the image source chosen at construction.
 */
using System;
using System.Windows.Media.Imaging;
using Microsoft.Xna.Framework.Graphics;
using Pridavex.GarneMex.API.Model;

//
// INTERNAL - User && UserImage
//
internal sealed partial class UserRequestWriter : RequestWriterBase
{       
    private string _data;
    private UserImageSource _source;
    private UserPicture _picture;
    
    public UserRequestWriter(Game game, Device device, User user, UserImageSource source, IGameConnection connection) : base(game, user, connection) 
    {
        SetImageSource(source);
        Method = "POST";
        BodyDevice = device;
    }
    
    public void SetImage(WriteableBitmap bitmap, UserPicture value, int width, int height)
    {
        if(bitmap == null)
        {
            throw new ArgumentNullException("bitmap");
        }
        // Unlike the Texture2D overload, value is not passed to the encoder here; both overloads
        // store it through SetFormat.
        SetImageData(JPGC.Base64EncodedStringFromBitmap(bitmap, width, height));
        SetFormat(value);
    }
    
    public void SetImage(Microsoft.Xna.Framework.Graphics.Texture2D bitmap, UserPicture value, int width, int height)
    {
        if(bitmap == null)
        {
            throw new ArgumentNullException("bitmap");
        }
        SetImageData(JPGC.Base64EncodedStringFromBitmap(bitmap, value, width, height));
        SetFormat(value);
    }

    /// <summary>
    /// Null until SetImage has been called.
    /// </summary>
    public string ImageData()
    {
        return _data;
    }
    
    private void SetImageData(string value)
    {
        _data = value;
    }
    
    public UserImageSource ImageSource()
    {
        return _source;
    }
    
    private void SetImageSource(UserImageSource value)
    {
        _source = value;
    }
    
    public UserPicture Format()
    {
        return _picture;
    }
    
    private void SetFormat(UserPicture value)
    {
        _picture = value;
    }
}
