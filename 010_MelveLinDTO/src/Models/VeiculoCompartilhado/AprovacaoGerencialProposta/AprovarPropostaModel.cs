/*
 * Holds five integer identifiers for a proposal approval request; no validation attributes apply,
 * so any value left unset stays zero.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class AprovarPropostaModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Proposta { get; set; }

        public int Negociacao { get; set; }

        public int Usuario { get; set; }

    }
}
