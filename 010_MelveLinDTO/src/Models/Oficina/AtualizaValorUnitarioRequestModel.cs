using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Request para Atualizar o valor unitário
    /// </summary>
    public class AtualizaValorUnitarioRequestModel : PecaDefeituosaBaseModel
    {
        /// <summary>
        /// Código Alfanumérico do item do estoque
        /// </summary>
        [Required()]
        [Column("ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        /// <summary>
        /// Número da Sg
        /// </summary>
        [Required()]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }
    }
}
