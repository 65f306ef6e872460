/*
 * Flat shape of a parts group with no attributes at all. It carries Marca, Grupo and Empresa with
 * descriptive, margin, pricing-flag and mask fields. Nothing here limits string lengths or flag
 * values.
 */
using System;
namespace MelveLin.DTO.Models.Pecas
{
    public class PecGrupoModel
    {
        public String Marca { get; set; }
        public Int32 Grupo { get; set; }
        public Int32 Empresa { get; set; }
        public String Modelo { get; set; }
        public Int32 ModeloConsumo { get; set; }
        public Nullable<Int32> Indice { get; set; }
        public String DesGrupo { get; set; }
        /// <summary>
        /// Int32 here, while PecGrupoModelCompleto holds PctLucro as a double, so an explicit cast
        /// from that double drops the fraction (12.5 becomes 12).
        /// </summary>
        public Int32 PCTLucro { get; set; }
        public String IdentificaoGrupo { get; set; }
        public String GrupoDaMontadora { get; set; }
        public String EdificaoInformada { get; set; }
        public String PrecoAutomatico { get; set; }
        public String CalCustoReposicao { get; set; }
        public String MascaraClassificao { get; set; }
        public String MascaraEdicao { get; set; }
        public Char? CalculaPrecoAutomatico { get; set; }
        public decimal? ValorMinimoCompra { get; set; }
        public decimal? PercentualRentabilidade { get; set; }
        public decimal? PercRentabilidadeAtacado { get; set; }
    }
}
