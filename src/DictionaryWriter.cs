/*
 * Wraps an IJsonWriter as an object writer. BeginScope writes the opening of an object and returns
 * this instance, and Dispose writes the matching end, so a using block brackets the object. Every
 * property and value call passes straight to the wrapped writer with no checks or buffering.
 * Correct nesting therefore depends on the caller pairing each BeginScope with exactly one
 * Dispose.
 */
using System;
using System.Collections;

sealed class DictionaryWriter : IDisposable, IValueWriter, IObjectWriter
{
	private readonly IJsonWriter mKernel;

	public DictionaryWriter(IJsonWriter kernel)
	{
	    if (kernel == null)
            throw new ArgumentNullException("kernel");
		mKernel = kernel;
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Returns this rather than a new writer, so "using (writer.BeginScope())" ties the end of the
	/// object to this instance's Dispose.
	/// </summary>
	internal DictionaryWriter BeginScope()
	{
		mKernel.WriteStartObject();
		return this;
	}

	#region IDisposable Members

	/// <summary>
	/// Writes an end on every call, so disposing twice writes two ends.
	/// </summary>
	public void Dispose()
	{
		mKernel.WriteEndObject();
	}

	#endregion

	#region IObjectWriter Members

	public void WriteProperty(string key, DBNull value)
	{
		mKernel.WriteProperty(key, value);
	}

	public void WriteProperty(string key, String value)
	{
		mKernel.WriteProperty(key, value);
	}

	public void WriteProperty(string key, int value)
	{
		mKernel.WriteProperty(key, value);
	}

	public void WriteProperty(string key, long value)
	{
		mKernel.WriteProperty(key, value);
	}

	public void WriteProperty(string key, float value)
	{
		mKernel.WriteProperty(key, value);
	}

	public void WriteProperty(string key, double value)
	{
		mKernel.WriteProperty(key, value);
	}

	public void WriteProperty(string key, DateTime value)
	{
		mKernel.WriteProperty(key, value);
	}

    public void WriteProperty(string key, TimeSpan value)
    {
        mKernel.WriteProperty(key, value);
    }

	public void WriteProperty(string key, bool value)
	{
		mKernel.WriteProperty(key, value);
	}

	public void WriteProperty(string key, Guid value)
	{
		mKernel.WriteProperty(key, value);
	}

	public void WriteProperty(string key)
	{
		mKernel.WriteProperty(key);
	}

	public void WritePropertyName(string key)
	{
		mKernel.WritePropertyName(key);
	}

	#endregion

	#region IValueWriter Members

	/// <summary>
	/// Nested object and array writers are whatever the wrapped writer returns. This instance does
	/// not track their scopes.
	/// </summary>
	public IObjectWriter WriteObject()
	{
		return mKernel.WriteObject();
	}

	public IObjectWriter WriteObject(String key)
	{
		return mKernel.WriteObject(key);
	}

	public IPrimitiveWriter WriteArray()
	{
		return mKernel.WriteArray();
	}

	public IPrimitiveWriter WriteArray(string key)
	{
		return mKernel.WriteArray(key);
	}

	public IDisposable BeginObject()
	{
		return mKernel.BeginObject();
	}

	public IDisposable BeginArray(string key)
	{
		return mKernel.BeginArray(key);
	}

	public void WriteValue(IEnumerable value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(IDictionary value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(IWritable value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(object value)
	{
		mKernel.WriteValue(value);
	}

	#endregion
}
