using System;
using Pridavex.GarneMex.API.Model;

/// <summary>
/// The configured game plus the client-side values kept with the session: secret, currency, locale, user metadata.
/// </summary>
internal sealed class GameDescriptor : Game
{
    private string secret;
    private string currency;
    private System.Globalization.CultureInfo locale;
    private GameIcon icon;
    private object metadata;

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    internal GameDescriptor()
        : base((string) null)
    {
    }

    /// <summary>
    /// Creates a new instance using the specified game identifier and currency. No casts or checks will be performed.
    /// </summary>
    /// <param name="gameIdentifier">The game identifier. May be null.</param>
    /// <param name="currency">The currency. May be null.</param>
    internal GameDescriptor(string gameIdentifier, string currency)
        : base(gameIdentifier)
    {
        SetCurrency(currency);
    }

    /// <summary>
    /// Creates a new instance using the specified game data. Checks for null values.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="version">The game version.</param>
    /// <param name="gameIdentifier">The game identifier. May not be null.</param>
    /// <param name="secret">The game secret. May not be null.</param>
    /// <param name="currency">The currency. May be null.</param>
    /// <param name="cultureInfo">The culture info.</param>
    /// <param name="scoreFormatter">The score formatter. May be null.</param>
    /// <param name="publisher">The publisher.</param>
    /// <param name="description">The description. May be null.</param>
    /// <param name="modeCount">The mode count.</param>
    /// <param name="imageURL">The image URL. May be null.</param>
    /// <param name="downloadURL">The download URL. May be null.</param>
    /// <param name="icon">The icon.</param>
    /// <param name="metadata">The metadata.</param>
    /// <exception cref="System.ArgumentNullException">Thrown if an agument is not given.</exception>
    internal GameDescriptor(string name, Version version, string gameIdentifier, string secret, string currency,
        System.Globalization.CultureInfo cultureInfo, ScoreFormatter scoreFormatter, string publisher, string description,
        int modeCount, string imageURL, string downloadURL, GameIcon icon, object metadata)
        : base(name, version, gameIdentifier, publisher, description, modeCount, imageURL, downloadURL)
    {
        // Only the identifier and the secret are required here; every other argument may be null
        // and is either stored as is or replaced by a default.
        if (gameIdentifier == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558472257));
        }
        if (secret == null)
        {
            throw new ArgumentNullException(StringTable.Get(-1558477356));
        }
        SetSecret(secret);
        SetCurrency(currency);
        // A null culture falls back to the current culture, so SaveAll can read the locale name.
        SetLocale(cultureInfo != null ? cultureInfo : System.Globalization.CultureInfo.CurrentCulture);
        ScoreFormatter = scoreFormatter;
        // A null icon is replaced by a default icon, so instances built this way always start with
        // one.
        SetIcon(icon != null ? icon : GameIcon.CreateDefault());
        SetMetadata(metadata);
    }

    /// <summary>
    /// This overload passes a null identifier and a mode count of zero to the base, and performs no
    /// null checks on the secret.
    /// </summary>
    internal GameDescriptor(string name, Version version, string secret, string currency, System.Globalization.CultureInfo
        cultureInfo, string publisher, string description, string imageURL, string downloadURL, GameIcon icon, object metadata)
        :
        base(name, version, null, publisher, description, 0, imageURL, downloadURL)
    {
        SetSecret(secret);
        SetCurrency(currency);
        SetLocale(cultureInfo != null ? cultureInfo : System.Globalization.CultureInfo.CurrentCulture);
        SetIcon(icon != null ? icon : GameIcon.CreateDefault());
        SetMetadata(metadata);
    }

    /// <summary>
    /// Chains to the checked constructor, so a null identifier or secret still throws.
    /// </summary>
    internal GameDescriptor(Version version, string gameIdentifier, string secret, string currency) : this(null, version, gameIdentifier,
        secret, currency, null, null, null, null, 0, null, null, null, null)
    {
    }
    
    /// <summary>
    /// The base call reads members of game before the null check below runs, so a null game fails
    /// there with a NullReferenceException rather than the ArgumentNullException.
    /// </summary>
    internal GameDescriptor(Game game, GameDescriptor storedSessionInformation) : base(game.Name, game.Version, game.ID, game.PublisherName,
        game.Description, game.ModeCount, game.ImageURL, game.DownloadURL)
    {
        if (game == null)
        {
            throw new System.ArgumentNullException(StringTable.Get(-1558468354));
        }
        if (storedSessionInformation == null)
        {
            throw new System.ArgumentNullException(StringTable.Get(-1558468404));
        }
        // Session data may only be merged into a game with the same identifier; a mismatch is
        // rejected as out of range.
        if (!game.HasIdenticalID(storedSessionInformation.ID))
        {
            throw new System.ArgumentOutOfRangeException(StringTable.Get(-1558468354));
        }

        // Session-only values (secret, metadata, icon, currency, locale) come from the stored
        // descriptor, while the descriptive fields come from the freshly supplied game.
        SetSecret(storedSessionInformation.GetSecret());
        SetMetadata(storedSessionInformation.GetMetadata());
        SetIcon(storedSessionInformation.GetIcon());
        SetCurrency(storedSessionInformation.GetCurrency());
        SetLocale(storedSessionInformation.GetLocale());
        ScoreFormatterContent = game.ScoreFormatterContent;
    }

    internal string GetSecret()
    {
        return secret;
    }

    private void SetSecret(string value)
    {
        secret = value;
    }

    public string GetCurrency()
    {
        return currency;
    }

    private void SetCurrency(string value)
    {
        currency = value;
    }

    /// <summary>
    /// Gets the culture info for the game.
    /// </summary>
    /// <value>The culture info: A <see cref="T:System.Globalization.CultureInfo" /> object.</value>
    public System.Globalization.CultureInfo GetLocale()
    {
        return locale;
    }

    private void SetLocale(System.Globalization.CultureInfo value)
    {
        locale = value;
    }

    internal GameIcon GetIcon()
    {
        return icon;
    }

    private void SetIcon(GameIcon value)
    {
        icon = value;
    }

    /// <summary>
    /// A secret counts as present only when it is neither null nor empty.
    /// </summary>
    internal bool HasSecret()
    {
        return !string.IsNullOrEmpty(GetSecret());
    }

    public object GetMetadata()
    {
        return metadata;
    }

    public void SetMetadata(object value)
    {
        metadata = value;
    }

    /// <summary>
    /// Writes only the session fields, and skips any that are null.
    /// </summary>
    internal override void SaveTo(IJsonWriter writer)
    {
        using (writer.BeginObject())
        {
            if (Version != null)
            {
                writer.WriteProperty(StringTable.Get(-1558471610), Version.ToString());
            }
            if (ID != null)
            {
                writer.WriteProperty(StringTable.Get(-1558472257), ID);
            }
            if (GetSecret() != null)
            {
                writer.WriteProperty(StringTable.Get(-1558477356), GetSecret());
            }
        }
    }

    /// <summary>
    /// Unlike SaveTo, this writes every field even when it is null, and it expects Version and the
    /// locale to be set.
    /// </summary>
    internal override void SaveAll(IJsonWriter writer)
    {
        using (writer.BeginObject())
        {
            writer.WriteProperty(StringTable.Get(-1558472257), ID);
            writer.WriteProperty(StringTable.Get(-1558473998), Name);
            writer.WriteProperty(StringTable.Get(-1558477356), GetSecret());
            writer.WriteProperty(StringTable.Get(-1558477351), GetCurrency());
            writer.WriteProperty(StringTable.Get(-1558467618), PublisherName);
            writer.WriteProperty(StringTable.Get(-1558464847), Description);
            writer.WriteProperty(StringTable.Get(-1558471610), Version.ToString());
            // The formatter settings are written only when they serialize to a non-empty string.
            if (ScoreFormatter != null && !string.IsNullOrEmpty(ScoreFormatter.SerializeSettings()))
            {
                writer.WriteProperty(StringTable.Get(-1558468565), ScoreFormatter.SerializeSettings());
            }
            writer.WriteProperty(StringTable.Get(-1558468603), ModeCount);
            writer.WriteProperty(StringTable.Get(-1558468590), ImageURL);
            writer.WriteProperty(StringTable.Get(-1558465026), DownloadURL);
            writer.WriteProperty(StringTable.Get(-1558468390), GetLocale().Name);
        }
    }

    internal void ApplyResponse(IJsonValue value)
    {
    }

    /// <summary>
    /// Disposes the icon and clears the reference, so a second call does nothing.
    /// </summary>
    internal void ReleaseIcon()
    {
        if (GetIcon() != null)
        {
            GetIcon().Dispose();
            SetIcon(null);
        }
    }
}
