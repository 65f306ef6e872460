/*
 * One row of a proposals listing. The emission and sale dates are DateTime?, so rows lacking them
 * stay null, while numeric codes, years and ValorVenda default to 0.
 */
using System;

namespace MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial
{
    public class ListarUltimasPropostasResponse
    {
        public int Empresa { get; set; }

        public DateTime? DtaEmissao { get; set; }

        public int Revenda { get; set; }

        public int Proposta { get; set; }

        public string NomeCliente { get; set; }

        public int Cliente { get; set; }

        public string Vendedor { get; set; }

        public string Modelo { get; set; }

        public int AnoFabricacao { get; set; }

        public int AnoModelo { get; set; }

        public string Edicao { get; set; }

        /// <summary>
        /// ValorVenda is decimal, which avoids binary rounding on money values.
        /// </summary>
        public decimal ValorVenda { get; set; }

        public DateTime? DtaVenda { get; set; }

        public string Opcionais { get; set; }

        public string DesModelo { get; set; }

        public string Veiculo { get; set; }

        public string DesCor { get; set; }
    }
}
