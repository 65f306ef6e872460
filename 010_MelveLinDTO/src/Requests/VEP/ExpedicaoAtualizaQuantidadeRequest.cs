/*
 * Request that changes an item's quantity on a romaneio, adding quantity, launch and
 * expedition-user fields to the inherited DadosIdentificacaoAtendimentoModel identification.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.VEP
{
    public class ExpedicaoAtualizaQuantidadeRequest : DadosIdentificacaoAtendimentoModel
    {
        /// <summary>
        /// These Required fields are value types, so an omitted field arrives as false or 0 instead
        /// of failing validation.
        /// </summary>
        [Required]
        public bool SomarQuantidade { get; set; }
        [Required]
        public long Romaneio { get; set; }
        [Required]
        public int ItemEstoque { get; set; }
        [Required]
        public decimal Quantidade { get; set; }
        [Required]
        public int NumeroLancamento { get; set; }
        [Required]
        public int CodigoUsuarioExpedicao { get; set; }
        /// <summary>
        /// Unlike ExpedicaoRequest, this flag is nullable, so it can be left unset.
        /// </summary>
        public char? ExibeExpedicaoBalcao { get; set; }
    }
}
