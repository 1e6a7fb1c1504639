using System;
using System.Collections.Generic;

namespace CoreLib.Numeric
{
    /// <summary>
    /// Contains extended math functions.
    /// </summary>
    public static class MathEx
    {
        /// <summary>
        /// Gets the average of the elements in an array.
        /// </summary>
        /// <param name="data">Array to process</param>
        /// <returns>Average of the elements in data</returns>
        public static double GetAverage(double[] data)
        {
            int numElements = data.Length;

            // An empty array returns 0 instead of 0/0, which would be NaN. A null array throws at
            // data.Length.
            if (numElements == 0)
            {
                return 0;
            }

            double sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                sum += data[i];
            }

            return sum / numElements;
        }

        /// <summary>
        /// Gets the variance of the elements in an array.
        /// </summary>
        /// <param name="data">Array to process</param>
        /// <returns>Variance of the elements in data</returns>
        public static double GetVariance(double[] data)
        {
            return GetVariance(data, 0);
        }

        /// <summary>
        /// Gets the variance of the elements in an array. If the result has
        /// already been calculated, specify it in avg to skip the recalculation.
        /// </summary>
        /// <param name="data">Array to process</param>
        /// <param name="avg">The result of GetAverage(data) if it has been calculated. Otherwise, 0.</param>
        /// <returns>Variance of the elements in data</returns>
        public static double GetVariance(double[] data, double avg)
        {
            int numElements = data.Length;
            if (numElements == 0)
            {
                return 0;
            }

            // 0 means "not supplied", so a true mean of 0 is simply recomputed, giving the same
            // result.
            if (avg == 0)
            {
                avg = GetAverage(data);
            }

            double sum = 0;
            for (int i = 0; i < numElements; i++)
            {
                sum += Math.Pow(data[i] - avg, 2);
            }

            // Divides by n, which gives the population variance. For {1, 3}: mean 2, ((1)² + (1)²)
            // / 2 = 1.
            return sum / numElements;
        }

        /// <summary>
        /// Gets the standard deviation of the elements in an array.
        /// </summary>
        /// <param name="data">Array to process</param>
        /// <returns>The standard deviation</returns>
        public static double GetStandardDeviation(double[] data)
        {
            return GetStandardDeviation(data, 0);
        }

        /// <summary>
        /// Gets the standard deviation of the elements in an array. If the result has
        /// already been calculated, specify it in avg to skip the recalculation.
        /// </summary>
        /// <param name="data">Array to process</param>
        /// <param name="avg">The result of GetAverage(data) if it has been calculated. Otherwise, 0.</param>
        /// <returns>The standard deviation</returns>
        public static double GetStandardDeviation(double[] data, double avg)
        {
            return Math.Sqrt(GetVariance(data, avg));
        }

        /// <summary>
        /// Gets the median value of the given data array.
        /// </summary>
        /// <param name="data"></param>
        /// <returns>Median value.</returns>
        public static double GetMedian(double[] data)
        {
            return GetMedian(data, false);
        }

        /// <summary>
        /// Gets the median value of the given data array, and
        /// sorts the array if necessary.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isArraySorted"></param>
        /// <returns>Median value.</returns>
        public static double GetMedian(double[] data, bool isArraySorted)
        {
            double median = 0;
            // Null or empty input returns 0.
            if (data != null && data.Length > 0)
            {
                if (data.Length == 1)
                {
                    median = data[0];
                }
                else
                {
                    if (!isArraySorted)
                    {
                        // Sorts the caller's array in place. Pass isArraySorted true only for data
                        // already in ascending order.
                        Array.Sort(data);
                    }
                    if (data.Length % 2 == 0)
                    {
                        // An even count averages the two middle values. For {1, 2, 3, 4}: i = 2,
                        // so (2 + 3) / 2 = 2.5.
                        int i = data.Length / 2;
                        double lowerMiddle = data[i - 1];
                        double upperMiddle = data[i];
                        median = (lowerMiddle + upperMiddle) / 2;
                    }
                    else
                    {
                        // An odd count takes the middle element. For {1, 5, 9} that is index 1,
                        // giving 5.
                        median = data[data.Length / 2];
                    }
                }
            }
            return median;
        }

        /// <summary>
        /// Gets a list of prime factors of the given value, as a list.
        /// </summary>
        /// <param name="value">The value to factorize.</param>
        /// <returns>A list of prime factors.</returns>
        public static List<int> GetPrimeFactors(int value)
        {
            // Values below 2, including all negatives, have no factors and return an empty list.
            if (value < 2)
                return new List<int>();

            List<int> factorList = new List<int>();
            for(int i = 2; i <= value; i++)
            {
                if (value % i == 0)
                {
                    factorList.Add(i);
                    value /= i;
                    // The loop's ++ turns this back into 2, so repeated factors are found and the
                    // list is ascending. For 12: 2 (value 6), 2 (value 3), 3 (value 1), then the
                    // loop ends.
                    i = 1; //start over
                }
            }
            return factorList;
        }
    }
}
