using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Cálculo de Pesos dos Itens
    /// </summary>
    public class CalculaPesoItensRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Número da OS
        /// </summary>
        [Required()]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Número da nota fiscal de lançamento
        /// </summary>
        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }

        /// <summary>
        /// Tipo de garantia
        /// </summary>
        [Column("TIPO_GARANTIA")]
        public int? TipoGarantia { get; set; }

        /// <summary>
        /// Usuario
        /// </summary>
        [Required()]
        [Column("USUARIO")]
        public int Usuario { get; set; }
    }
}
