using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Busca e Salva os dados base da nota fiscal
    /// </summary>
    public class BuscaSalvarNotaFiscalRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Número da OS
        /// </summary>
        [Required()]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        /// <summary>
        /// Número da Sg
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

        /// <summary>
        /// Usuário
        /// </summary>
        [Required()]
        public int Usuario { get; set; }

        /// <summary>
        /// Tipo Sg
        /// </summary>
        [Required()]
        public int TipoSg { get; set; }
    }
}
