/*
 * Campaign data row for one chassis: codes and descriptions, report date, campaign type, operation
 * code, quantities, time, part number, damage and claim codes.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaClawCampanhasResult
    {
        public string ChassiNo { get; set; }
        public string DescrCod { get; set; }
        public string Description { get; set; }
        public DateTime RepDate { get; set; }
        public string CampType { get; set; }
        public int OpCode { get; set; }
        public int Qty { get; set; }
        public double Time { get; set; }
        public int PartNo { get; set; }
        public string Descr { get; set; }
        public int QtyB { get; set; }
        public string DamageCode { get; set; }
        public string ClaimCode { get; set; }
        /// <summary>
        /// Set to the local time when the object is constructed, so each row records its creation
        /// moment unless a caller overwrites it.
        /// </summary>
        public DateTime DataConsulta { get; set; } = DateTime.Now;
    }
}
