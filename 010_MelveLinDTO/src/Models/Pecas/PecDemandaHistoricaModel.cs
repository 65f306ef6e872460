/*
 * Holds one month of demand history for a stock item, split by sales channel, with its
 * classification fields and an optional stock-out rate.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecDemandaHistoricaModel
    {
        /// <summary>
        /// Five properties are marked [Key], and together they form the record's identity.
        /// </summary>
        [Key]
        public int Empresa { get; set; }
        [Key]
        public int Revenda { get; set; }
        [Key]
        public int ItemEstoque { get; set; }
        [Key]
        public int Ano { get; set; }
        [Key]
        public int Mes { get; set; }

        public int DemandaBalcao { get; set; }

        public int DemandaOficina { get; set; }

        public int DemandaTelemark { get; set; }

        public int OcorrenciaVendas { get; set; }

        /// <summary>
        /// ClassAbc and ClassXyz are strings here, whereas ConsultaDemandasModel declares them as
        /// char.
        /// </summary>
        public string ClassAbc { get; set; }

        public string ClassXyz { get; set; }

        public decimal? TaxaEsgotamento { get; set; }
    }
}
