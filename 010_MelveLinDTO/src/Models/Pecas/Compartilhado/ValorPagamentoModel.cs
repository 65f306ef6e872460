/*
 * Adds a payment type char, without validation, to the attendance identification.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ValorPagamentoModel : DadosIdentificacaoAtendimentoModel
    {
        public char TipoPagamento { get; set; }
    }
}
