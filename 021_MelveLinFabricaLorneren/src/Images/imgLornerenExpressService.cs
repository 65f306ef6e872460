/*
 * Exposes one process-wide byte array through a public static field.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MelveLin.Fabrica.Lorneren.Images
{
    public class imgLornerenExpressService
    {
        /// <summary>
        /// Starts null; every assignment replaces the array all callers share.
        /// </summary>
        public static byte[] Get;
    }
}
