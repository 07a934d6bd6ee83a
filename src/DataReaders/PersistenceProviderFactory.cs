/*
 * Declares a three-value reader state, a callback that receives a row reader, and an IDataReader
 * extension that adds IsOpen.
 */
using System;
using System.Data;

namespace DataReaders
{
    public enum ReaderState {
        Disabled,
        Enabled,
        Paused,
    }

    public delegate void RowHandler(IRowReader reader);

    public interface IRowReader :IDataReader
    {
        [System.Runtime.CompilerServices.SpecialName]
        System.Boolean IsOpen();
    }
}
