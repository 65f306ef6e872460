/*
 * Describes a bonus rule for a model, limited by optional purchase, sale and production date
 * ranges and by optional years and door count.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class BonusVeiculoModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string GrupoBonus { get; set; }
        public int? AnoFabricacao { get; set; }
        public int? AnoModelo { get; set; }
        /// <summary>
        /// Each Inicio/Fim pair is nullable on both ends, so either bound can be absent.
        /// </summary>
        public DateTime? DtaCompraInicio { get; set; }
        public DateTime? DtaCompraFim { get; set; }
        public DateTime? DtaVendaInicio { get; set; }
        public DateTime? DtaVendaFim { get; set; }
        public DateTime? DtaProducaoInicio { get; set; }
        public DateTime? DtaProducaoFim { get; set; }
        public int? Portas { get; set; }
        public char? ValidaTodOpc { get; set; }
        /// <summary>
        /// Bonus is a non-nullable int, unlike ValBonus, so an unset record reads as 0.
        /// </summary>
        public int Bonus { get; set; }
        public decimal? ValBonus { get; set; }
        public string? NroComunicado { get; set; }
    }
}
