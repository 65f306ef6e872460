/*
 * An exception that carries only a message, so callers can catch upload failures by type.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class UploadException : Exception
    {
        public UploadException(string message) : base(message) { }
    }
}
