/*
 * Enumerates a fixed object array from position -1; for two items MoveNext returns true, true,
 * then false.
 */
namespace torneTec.XDeskFrame.Component;

using System;
using System.Collections;
using System.Runtime.InteropServices;

internal class ObjectEnumerator : IEnumerator
{
    public ObjectEnumerator(object[] items)
    {
        m_items = items;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool MoveNext() => (++m_position < m_items.Length);

    public virtual void Reset()
    {
        m_position = -1;
    }

    public object Current
    {
        get
        {
            // Before the first MoveNext, after Reset, or past the end the position is out of range
            // and Current throws.
            if (m_position >= 0 && m_position < m_items.Length)
            {
                return m_items[m_position];
            }

            throw new InvalidOperationException();
        }
    }

    private object[] m_items;
    private int m_position = -1;
}
