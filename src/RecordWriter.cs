/*
 * The array counterpart of DictionaryWriter. BeginScope writes the opening of an array and returns
 * this instance, and Dispose writes the matching end, so a using block brackets the array. Every
 * element and nested value call passes straight to the wrapped IJsonWriter without checks or
 * buffering. Correct nesting therefore relies on each BeginScope being paired with exactly one
 * Dispose.
 */
using System;
using System.Collections;

sealed class RecordWriter : IDisposable, IValueWriter, IPrimitiveWriter
{
	private readonly IJsonWriter mKernel;

	public RecordWriter(IJsonWriter kernel)
	{
		if (kernel == null)
            throw new ArgumentNullException("kernel");

		mKernel = kernel;
		GC.SuppressFinalize(this);
	}

	internal RecordWriter BeginScope()
	{
		mKernel.WriteStartArray();
		return this;
	}

	#region IDisposable Members

	/// <summary>
	/// Each call writes an array end, so it must run once per BeginScope.
	/// </summary>
	public void Dispose()
	{
		mKernel.WriteEndArray();
	}

	#endregion

	#region IPrimitiveWriter Members

	public void WriteValue(DBNull value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(String value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(int value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(long value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(float value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(double value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(DateTime value)
	{
		mKernel.WriteValue(value);
	}

    public void WriteValue(TimeSpan value)
    {
        mKernel.WriteValue(value);
    }

	public void WriteValue(bool value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue(Guid value)
	{
		mKernel.WriteValue(value);
	}

	public void WriteValue()
	{
		mKernel.WriteValue();
	}

	#endregion

	#region IValueWriter Members

	/// <summary>
	/// Nested writers are whatever the wrapped writer returns. This instance does not track their
	/// scopes.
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
