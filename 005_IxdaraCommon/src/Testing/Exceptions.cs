/*
 * Holds the shared exception simulators that PersistentStore.SaveRoot triggers at three points.
 * These are before serializing, before deleting the primary file, and before moving the temporary
 * file.
 */
using System;

using GardaZo.POD;
using GardaZo.POD.Testing;
using GardaZo.POD.Logging;


namespace Ixdara.Common.Testing
{
    public sealed class Exceptions
    {
        /// <summary>
        /// A private constructor keeps this class as a holder for static fields only.
        /// </summary>
        private Exceptions()
        {
        }

        public static ExceptionSimulator PersistentStoreSavePoint1 = new ExceptionSimulator(new UnauthorizedAccessException());
        public static ExceptionSimulator PersistentStoreSavePoint2 = new ExceptionSimulator(new UnauthorizedAccessException());
        public static ExceptionSimulator PersistentStoreSavePoint3 = new ExceptionSimulator(new UnauthorizedAccessException());
    }
}
