using System;
using System.Collections;

/// <summary>
/// Wraps a JSON writer so a scope can be closed by a using block.
/// </summary>
sealed class RecordWriter : IDisposable, IValueWriter, IPrimitiveWriter
{
	private readonly IJsonWriter mKernel;

	public RecordWriter(IJsonWriter kernel)
	{
		if (kernel == null)
            throw new ArgumentNullException("kernel");

		mKernel = kernel;
		// There is no finalizer work; only Dispose touches the wrapped writer.
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Returns this writer so the call can head a using block.
	/// </summary>
	internal RecordWriter BeginScope()
	{
		mKernel.WriteStartArray();
		return this;
	}

	#region IDisposable Members

	public void Dispose()
	{
		mKernel.WriteEndArray();
	}

	#endregion

	#region IPrimitiveWriter Members

	/// <summary>
	/// Every value member passes straight to the wrapped writer.
	/// </summary>
	public void WriteValue(DBNull value)
	{
		((IPrimitiveWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(String value)
	{
		((IPrimitiveWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(int value)
	{
		((IPrimitiveWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(long value)
	{
		((IPrimitiveWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(float value)
	{
		((IPrimitiveWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(double value)
	{
		((IPrimitiveWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(DateTime value)
	{
		((IPrimitiveWriter)mKernel).WriteValue(value);
	}

    public void WriteValue(TimeSpan value)
    {
        ((IPrimitiveWriter)mKernel).WriteValue(value);
    }

	public void WriteValue(bool value)
	{
		((IPrimitiveWriter)mKernel).WriteValue(value);
	}

	public void WriteValue(Guid value)
	{
		((IPrimitiveWriter)mKernel).WriteValue(value);
	}

	public void WriteValue()
	{
		((IPrimitiveWriter)mKernel).WriteValue();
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
