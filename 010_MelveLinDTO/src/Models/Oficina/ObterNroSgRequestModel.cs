using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Retorna o número da SG
    /// </summary>
    public class ObterNroSgRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Código do item estoque
        /// </summary>
        [Required()]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Contato Cliente
        /// </summary>
        [Required()]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
    }
}
