using System;
using System.Collections;

/// <summary>
/// Wraps a JSON writer so an object can be closed by a using block.
/// </summary>
sealed class DictionaryWriter : IDisposable, IValueWriter, IObjectWriter
{
	private readonly IJsonWriter mKernel;

	public DictionaryWriter(IJsonWriter kernel)
	{
	    if (kernel == null)
            throw new ArgumentNullException("kernel");
		mKernel = kernel;
		// There is no finalizer work; only Dispose closes the object.
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Opens the object and returns this writer, so the call can head a using block that closes it.
	/// </summary>
	internal DictionaryWriter BeginScope()
	{
		mKernel.WriteStartObject();
		return this;
	}

	#region IDisposable Members

	/// <summary>
	/// Each Dispose writes one end of object, so calling it twice writes two.
	/// </summary>
	public void Dispose()
	{
		mKernel.WriteEndObject();
	}

	#endregion

	#region IObjectWriter Members

	/// <summary>
	/// Every member passes straight to the wrapped writer; this class adds only the scope handling.
	/// </summary>
	public void WriteProperty(string key, DBNull value)
	{
		((IObjectWriter)mKernel).WriteProperty(key, value);
	}

	public void WriteProperty(string key, String value)
	{
		((IObjectWriter)mKernel).WriteProperty(key, value);
	}

	public void WriteProperty(string key, int value)
	{
		((IObjectWriter)mKernel).WriteProperty(key, value);
	}

	public void WriteProperty(string key, long value)
	{
		((IObjectWriter)mKernel).WriteProperty(key, value);
	}

	public void WriteProperty(string key, float value)
	{
		((IObjectWriter)mKernel).WriteProperty(key, value);
	}

	public void WriteProperty(string key, double value)
	{
		((IObjectWriter)mKernel).WriteProperty(key, value);
	}

	public void WriteProperty(string key, DateTime value)
	{
		((IObjectWriter)mKernel).WriteProperty(key, value);
	}

    public void WriteProperty(string key, TimeSpan value)
    {
        ((IObjectWriter)mKernel).WriteProperty(key, value);
    }

	public void WriteProperty(string key, bool value)
	{
		((IObjectWriter)mKernel).WriteProperty(key, value);
	}

	public void WriteProperty(string key, Guid value)
	{
		((IObjectWriter)mKernel).WriteProperty(key, value);
	}

	public void WriteProperty(string key)
	{
		((IObjectWriter)mKernel).WriteProperty(key);
	}

	public void WritePropertyName(string key)
	{
		((IObjectWriter)mKernel).WritePropertyName(key);
	}

	#endregion

	#region IValueWriter Members

	/// <summary>
	/// The returned writer comes from the wrapped writer, not from this class.
	/// </summary>
	public IObjectWriter WriteObject()
	{
		return ((IValueWriter)mKernel).WriteObject();
	}

	public IObjectWriter WriteObject(String key)
	{
		return ((IValueWriter)mKernel).WriteObject(key);
	}

	public IPrimitiveWriter WriteArray()
	{
		return ((IValueWriter)mKernel).WriteArray();
	}

	public IPrimitiveWriter WriteArray(string key)
	{
		return ((IValueWriter)mKernel).WriteArray(key);
	}

	public IDisposable BeginObject()
	{
		return ((IValueWriter)mKernel).BeginObject();
	}

	public IDisposable BeginArray(string key)
	{
		return ((IValueWriter)mKernel).BeginArray(key);
	}

	public void WriteValue(IEnumerable value)
	{
		((IValueWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(IDictionary value)
	{
		((IValueWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(IWritable value)
	{
		((IValueWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(object value)
	{
		((IValueWriter)mKernel).WriteValue(value);
	}

	#endregion
}
