using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    /// <summary>
    /// Describes one additional entry for an Sg record. Every property except DescCategoria carries
    /// a Column attribute, so DescCategoria has no column name set here.
    /// </summary>
    public class SgClaraAdicionalModel
    {
        [Column("SEQUENCIA")]
        public int Sequencia { get; set; }

        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Column("NRO_SG")]
        public long NroSg { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Valor is a decimal, so amounts stay exact without floating-point rounding.
        /// </summary>
        [Column("VALOR")]
        public decimal Valor { get; set; }

        [Column("TIPO_CATEGORIA")]
        public string TipoCategoria { get; set; }

        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }
        public string DescCategoria { get; set; }
    }
}
