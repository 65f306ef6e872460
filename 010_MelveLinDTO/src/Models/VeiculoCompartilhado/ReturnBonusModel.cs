/*
 * Result row describing a bonus of a company: its notice number and model, optional model and
 * build years, optional sale and plating date windows, and an optional value held as a whole
 * number (long).
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ReturnBonusModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string NroComunicado { get; set; }
        public string Modelo { get; set; }
        public long? AnoModelo { get; set; }
        public long? AnoFabricacao { get; set; }
        /// <summary>
        /// Each window has separate nullable start and end dates, so one bound can be set without
        /// the other.
        /// </summary>
        public DateTime? DtaVendaInicio { get; set; }
        public DateTime? DtaVendaFim { get; set; }
        public DateTime? DtaEmplacadoInicio { get; set; }
        public DateTime? DtaEmplacadoFim { get; set; }
        public long? ValBonus { get; set; }
    }
}
