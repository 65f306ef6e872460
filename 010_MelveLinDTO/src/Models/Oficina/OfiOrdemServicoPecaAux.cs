using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// ItemEstoque must be 0..9999999. Quantidade is nullable, so a sum over no rows can arrive as
    /// null rather than 0.
    /// </summary>
    public class OfiOrdemServicoPecaAux
    {
        /// <returns>Soma do campo QUANTIDADE na tabela OFI_ORDEM_SERVICO_PECA</returns>
        public decimal? Quantidade { get; set; }
        /// <returns>Recebe o item de estoque, atribuído junto com a quantidade</returns>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
    }
}
