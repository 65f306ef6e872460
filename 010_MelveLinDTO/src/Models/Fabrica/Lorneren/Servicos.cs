/*
 * Mirrors ScheduleServices without JSON attributes and without the parts list. Its strings are
 * nullable and its numbers are floats rather than doubles.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class Servicos
    {
        public string? ServiceCode { get; set; }
        public string? ServiceType { get; set; }
        public string? ServiceDescription { get; set; }
        /// <summary>
        /// These floats are not nullable, so an unset time or price reads as 0 rather than as
        /// absent.
        /// </summary>
        public float ServiceTmoRef { get; set; }
        public float ServiceTmo { get; set; }
        public float ServiceMoPrice { get; set; }
        public float ServicePartsPrice { get; set; }
        public float ServiceFixedPrice { get; set; }
        public string? ServiceInfo { get; set; }
        public string? DealerServiceCode { get; set; }
    }
}
