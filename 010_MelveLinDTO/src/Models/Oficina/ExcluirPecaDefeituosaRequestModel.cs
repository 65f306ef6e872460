using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Objeto responsalver por excluir a peça defeituosa
    /// </summary>
    public class ExcluirPecaDefeituosaRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Contato
        /// </summary>
        [Required()]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        /// <summary>
        /// Item Estoque
        /// </summary>
        [Required()]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Número da SG, geralmente é 'a SG dessa peça defeituosa'
        /// </summary>
        [Required()]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }

        /// <summary>
        /// Número da OS
        /// </summary>
        [Required()]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
    }
}
