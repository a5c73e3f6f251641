using System;
using Pridavex.GarneMex.API.Model;

internal sealed class UserRequestWriter : RequestWriterBase
{
  protected override void WriteUserParameters(IJsonWriter request)
  {
    using (request.BeginElement())
    {
      using (request.BeginElement(StringTable.Get(-1558470902)))
      {
        request.AddAttribute(StringTable.Get(-1558472257), this.GetUser().ID);
        request.AddAttribute(StringTable.Get(-1558469969), this.GetGame().ID);
        using (request.BeginElement(StringTable.Get(-1558470140)))
        {
          request.AddAttribute(StringTable.Get(-1558477817), ImageSourceConverter.GetName(this.GetImageSource()));
          if (this.GetImageSource() == UserImageSource.Pridavex && this.GetImageData() != null)
          {
            switch (this.GetHashType())
            {
              case HashType.SHA1:
                request.AddAttribute(StringTable.Get(-1558446484), StringTable.Get(-1558446468));
                Log.Info(StringTable.Get(-1558446515));
                break;

              case HashType.MD5:
                request.AddAttribute(StringTable.Get(-1558446484), StringTable.Get(-1558446406));
                Log.Info(StringTable.Get(-1558446454));
                break;

              default:
                throw new InvalidOperationException(StringTable.Get(-1558446342));
            }
            request.AddAttribute(StringTable.Get(-1558472158), this.GetImageData());
          }
        }
      }
    }
  }
}
