using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Same shape as OfiOrdemServicoPecaAux. Quantidade may be null, and ItemEstoque is limited to
    /// 7 digits.
    /// </summary>
    public class ListaQuantidadeAuxiliar
    {
        /// <summary>
        /// Soma do campo QUANTIDADE na tabela OFI_ORDEM_SERVICO_PECA
        /// </summary>
        /// <example>1</example>
        public decimal? Quantidade { get; set; }
        /// <summary>
        /// Item estoque junto da quantidade
        /// </summary>
        /// <example>1</example>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
    }
}
