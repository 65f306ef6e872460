using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Request para Atualizar o valor original
    /// </summary>
    public class AtualizaValorOriginalRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Código Alfanumérico do item do estoque
        /// </summary>
        [Required()]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
    }
}
