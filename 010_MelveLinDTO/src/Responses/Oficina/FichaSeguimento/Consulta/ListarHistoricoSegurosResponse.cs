/*
 * One insurance history row. It holds numeric codes for type, insurer and broker with their names
 * alongside, plus amounts, policy dates and single-character markers.
 */
using System;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarHistoricoSegurosResponse
    {
        public int TipoSeguro { get; set; }
        public int Seguradora { get; set; }
        public int? Corretora { get; set; }
        public decimal? ValorPremio { get; set; }
        public decimal ValorFranquia { get; set; }
        public decimal? ValorApolice { get; set; }
        /// <summary>
        /// Double?, while the money fields here use decimal.
        /// </summary>
        public Double? PercentualBonus { get; set; }
        public string NumeroApolice { get; set; }
        /// <summary>
        /// Char? single-character markers; null means not set, and the accepted letters come from
        /// the producer.
        /// </summary>
        public Char? Endosso { get; set; }
        public string ChassiEndosso { get; set; }
        public DateTime? DataEndosso { get; set; }
        /// <summary>
        /// Non-nullable dates default to DateTime.MinValue when unset, unlike the nullable
        /// DataEndosso and DataVenda.
        /// </summary>
        public DateTime DataInicial { get; set; }
        public DateTime DataTermino { get; set; }
        public Char? PossuiInteresseTroca { get; set; }
        public DateTime? DataVenda { get; set; }
        public string DesTipoSeguro { get; set; }
        public string NomeSeguradora { get; set; }
        public string NomeCorretora { get; set; }
    }
}
