/*
 * Writes a user's parameters as one nested JSON object holding the user id, the game id and an
 * image object. The image object always names its source. For the source tested here, and only
 * when image data exists, it also names the data's format and carries the data itself.
 */
using System;
using Pridavex.GarneMex.API.Model;

internal sealed partial class UserRequestWriter : RequestWriterBase
{
  protected override void WriteParameters(IJsonWriter writer)
  {
    using (writer.BeginObject())
    {
      using (writer.BeginObject(StringTable.Get(-1558470902)))
      {
        writer.WriteProperty(StringTable.Get(-1558472257), this.GetUser().ID);
        writer.WriteProperty(StringTable.Get(-1558469969), this.GetGame().ID);
        using (writer.BeginObject(StringTable.Get(-1558470140)))
        {
          writer.WriteProperty(StringTable.Get(-1558477817), ImageSourceConverter.GetImageSourceName(this.ImageSource()));
          // Only this source with non-null data writes a format marker and the data; every other
          // source writes just its name.
          if (this.ImageSource() == UserImageSource.Pridavex && this.ImageData() != null)
          {
            switch (this.Format())
            {
              case UserPicture.SHA1:
                writer.WriteProperty(StringTable.Get(-1558446484), StringTable.Get(-1558446468));
                Log.WriteInfo(StringTable.Get(-1558446515));
                break;

              case UserPicture.MD5:
                writer.WriteProperty(StringTable.Get(-1558446484), StringTable.Get(-1558446406));
                Log.WriteInfo(StringTable.Get(-1558446454));
                break;

              // Any format other than SHA1 or MD5 throws before the data is written, so the data
              // never appears without its marker.
              default:
                throw new InvalidOperationException(StringTable.Get(-1558446342));
            }
            writer.WriteProperty(StringTable.Get(-1558472158), this.ImageData());
          }
        }
      }
    }
  }
}
