/*
 * Visits every index tuple of an array of any rank and calls the callback once for each. ForEach
 * drives ArrayTraverse, which advances Position like an odometer: dimension 0 changes fastest, and
 * a higher dimension steps only after every lower one has reached its last index, at which point
 * those lower ones reset to zero.
 */
using System;
// ReSharper disable TypeParameterCanBeVariant

namespace li.zalronex.common.Extensions;

public static class ArrayExtensions{


    /// <summary>
    /// Invokes <paramref name="action"/> for every position of a (multi-dimensional) array.
    /// </summary>
    /// <param name="array"></param>
    /// <param name="action">(Array,position) => {}</param>
    public static void ForEach(this Array array, Action<Array, int[]> action) {
        // Without this return, the all-zero start position would be passed once even though no
        // element exists.
        if (array.LongLength == 0) return; 
        ArrayTraverse walker = new ArrayTraverse(array);
        do action(array, walker.Position);
        while (walker.Step());
    }

    public class ArrayTraverse {
        public int[] Position;
        private readonly int[] maxLengths;

        public ArrayTraverse(Array array) {
            maxLengths = new int[array.Rank];
            for (int i = 0; i < array.Rank; ++i) {
                maxLengths[i] = array.GetLength(i) - 1;
            }
            Position = new int[array.Rank];
        }

        public bool Step() {
            for (int i = 0; i < Position.Length; ++i) {
                if (Position[i] < maxLengths[i]) {
                    Position[i]++;
                    for (int j = 0; j < i; j++) {
                        Position[j] = 0;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
