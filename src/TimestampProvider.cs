/*
 * Shared counter: each read of Timestamp advances it by one and returns the new value.
 */
using System;

public static class TimestampProvider
{
    static int timestamp;

    public static int Timestamp
    {
        get
        {
            try
            {
                timestamp++;
            }
            catch (OverflowException)
            {
                timestamp = 0;
            }
            return timestamp;
        }
    }
}
