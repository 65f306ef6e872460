/*
 * Carries one non-nullable timestamp, so a value that is never set stays DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Models
{
    public class DtaUltimoRequest
    {
        public DateTime DataUltimoRequest { get; set; }
    }
}
