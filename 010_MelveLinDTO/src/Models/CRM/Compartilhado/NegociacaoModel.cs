/*
 * Mirrors the amount and Per fields of AtualizaNegociacaoModel, all double, without its Usuario,
 * Contato, Ficha, Empresa and Revenda keys. It adds ListFormaContato, which has no initializer and
 * is null until filled, beside the single FormaContato value.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class NegociacaoModel
    {
        public double ValorVeiculo { get; set; }

        public double ValorAgregado { get; set; }

        public double PerAgregado { get; set; }

        public double RecursoProprio { get; set; }

        public double PerRecursoProprio { get; set; }

        public double Financiamento { get; set; }

        public double PerFinanciamento { get; set; }

        public double Leasing { get; set; }

        public double PerLeasing { get; set; }

        public double Consorsio { get; set; }

        public double PerConsorsio { get; set; }

        public double UsadoNaTroca { get; set; }

        public double PerUsadoNaTroca { get; set; }

        public double TrocoUsado { get; set; }

        public string Comentario { get; set; }

        public List<CacFormaContatoModel> ListFormaContato { get; set; }

        public int FormaContato { get; set; }
    }
}
