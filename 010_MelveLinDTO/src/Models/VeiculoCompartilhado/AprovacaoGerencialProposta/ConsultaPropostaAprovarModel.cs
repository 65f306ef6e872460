/*
 * Flat result row for a proposal: integer keys plus several status text fields. Every int here
 * defaults to zero when the source gives no value, except PropostaFib, which is nullable and so
 * keeps an absent value as null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class ConsultaPropostaAprovarModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Proposta { get; set; }

        public int Negociacao { get; set; }

        public string Status { get; set; }

        public string AprGerencial { get; set; }

        public int Vendedor { get; set; }

        public int Usuario { get; set; }

        public string Situacao { get; set; }

        public long Contato { get; set; }

        public int Cliente { get; set; }
        public int? PropostaFib { get; set; }

    }
}
