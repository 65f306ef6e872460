using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Retorna os dados da nota fiscal de acordo com os campos passados como parametro
    /// </summary>
    public class ObterDadosNotaFiscalOfiPecaDefeituosaRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Número da OS
        /// </summary>
        [Required()]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Número da SG
        /// </summary>
        [Required()]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }

        /// <summary>
        /// Número da nota fiscal de lançamento
        /// </summary>
        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }
    }
}
