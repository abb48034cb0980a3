/*
 * Adds an extension that puts any sequence in random order by sorting it on keys drawn from a
 * cryptographic random generator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Security.Cryptography;

public static class SortUtils
{
      private static RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider();
      
      public static System.Linq.IOrderedEnumerable<TSource> OrderRandomly<TSource>(this IEnumerable<TSource> source)
      {
            return source.OrderBy<TSource, int>(x => GetNextInt32());
      }

      private static int GetNextInt32()
      {
            // Four random bytes become one sort key, which can be any Int32 value, including
            // negatives.
            byte[] randomBytes = new byte[4];
            rnd.GetBytes(randomBytes);
            return BitConverter.ToInt32(randomBytes, 0);
      }
}
