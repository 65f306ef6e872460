/*
 * Defines a negotiation update payload, its Swagger example and a small year-and-fuel shape, all
 * as plain settable properties with no validation. Amounts are double, most paired with a Per
 * field, and nothing here derives one from the other.
 */
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AtualizaNegociacaoModel
    {
        public int Usuario { get; set; }

        public long Contato { get; set; }

        public long Ficha { get; set; }
        
        public int Empresa { get; set; }
        
        public int Revenda { get; set; }

        public string Comentario { get; set; }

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
        
        public int FormaContato { get; set; }
    }

    /// <summary>
    /// In this sample the four 25.25 amounts sum to 101.0, equal to ValorVeiculo plus ValorAgregado
    /// (50.5 + 50.5), while every Per field and Usuario stay at 0.
    /// </summary>
    public class AtualizaNegociacaoModelExample : IExamplesProvider<AtualizaNegociacaoModel>
    {
        public AtualizaNegociacaoModel GetExamples()
        {
            return new AtualizaNegociacaoModel
            {
                Contato = 351880,
                Ficha = 51,
                Empresa = 1,
                Revenda = 1,
                Comentario = "TESTE",
                ValorVeiculo = 50.5,
                ValorAgregado = 50.5,
                RecursoProprio = 25.25,
                Financiamento = 25.25,
                Leasing = 25.25,
                Consorsio = 25.25,
                UsadoNaTroca = 0,
                TrocoUsado = 0,
                FormaContato = 1
            };
        } 
    }

    /// <summary>
    /// AnoFabricao and AnoModelo are plain ints with no range check, so an omitted year binds as 0.
    /// </summary>
    public class ModeloNegociadoModel
    {
        public int AnoFabricao { get; set; }

        public int AnoModelo { get; set; }

        public string Combustivel { get; set; }

        public string CombustivelDescricao { get; set; }
    }
}
