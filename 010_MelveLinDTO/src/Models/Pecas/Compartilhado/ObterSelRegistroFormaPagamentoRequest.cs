/*
 * Request keys for selecting payment form records, made of company, dealer and a transaction
 * string; none of them carries a validation attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ObterSelRegistroFormaPagamentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Transacao { get; set; }
    }
}
