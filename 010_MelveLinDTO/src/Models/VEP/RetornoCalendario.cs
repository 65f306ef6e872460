/*
 * Base type for calendar rows: a date and its single-character date type.
 */
using System;

namespace MelveLin.DTO.Models.VEP
{
    public class RetornoCalendario
    {
        public DateTime DataCalendario { get; set; }
        public char TipoData { get; set; }
    }
}
