/*
 * Pairs one ObterPropostaModel with a list of ObterNegociacao rows, each holding a negotiation
 * number, a date and a nullable double Valor.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ReturnPropostaNegociacao
    {
        public ObterPropostaModel Proposta { get; set; }
        public List<ObterNegociacao> Negociacao { get; set; }
    }

    public class ObterNegociacao
    {
        public int Negociacao { get; set; }
        public DateTime DtaNegociacao { get; set; }
        public double? Valor { get; set; }
    }
}
