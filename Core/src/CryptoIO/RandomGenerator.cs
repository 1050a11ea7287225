/*
 * Supplies random bytes from one shared instance. It uses the library's Dstu4145Rng and falls back
 * to the platform cryptographic generator when that can't be created.
 */
using CSPLibNET2;
using System;

namespace CryptoIO
{
    public class RandomGenerator
    {
        private static readonly object locker = new object();
        private static RandomGenerator instance;

        /// <summary>
        /// Created on first access. The second null check inside the lock stops two threads from
        /// both constructing it.
        /// </summary>
        public static RandomGenerator Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null) instance = new RandomGenerator();
                    }
                }

                return instance;
            }
        }

        Dstu4145Rng rng;
        System.Security.Cryptography.RandomNumberGenerator rngCsp;

        /// <summary>
        /// Only a CryptoLibException from the Dstu4145Rng constructor triggers the fallback, and
        /// any other exception propagates. Afterwards exactly one of rng and rngCsp is set.
        /// </summary>
        public RandomGenerator()
        {
            try
            {
                rng = new Dstu4145Rng();
            }
            catch (CryptoLibException)
            {
                rngCsp = System.Security.Cryptography.RandomNumberGenerator.Create();
            }
        }
        /// <summary>
        /// Вырабатывает случайную последовательность
        /// </summary>
        /// <param name="length">Длина последовательности</param>
        /// <returns>Случайную последовательность</returns>
        public byte[] NextBytes(int length)
        {
            // Every failure, including having no generator, is logged and then rethrown.
            try
            {
                if (rng != null)
                {
                    return rng.nextBytes((uint)length);
                }
                else if (rngCsp != null)
                {
                    byte[] bytes = new byte[length];
                    rngCsp.GetBytes(bytes);
                    return bytes;
                }
                else
                    throw new Exception("Not found random generator");
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(ex);
                throw;
            }
        }
    }
}
