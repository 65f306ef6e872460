/*
 * Groups small proposal-related models: a request for a proposal without a vehicle, an
 * existing-proposal check result, negotiation rows, an ICMS relief reason, and an observation
 * record validated by Range and MaxLength. NegociacoesRecepcaoVeiculosFAAModel declares no
 * members.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class ParametrosPropostaSemVeiculoRequest
    {
        public int Empresa { get; set; }

        /// <summary>
        /// Required always passes on a non-nullable int, so a missing Revenda arrives as 0.
        /// </summary>
        [Required]
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Modelo { get; set; }
    }

    public class ConsultaAbrirModalExisteProposta
    {
        public int? Proposta { get; set; }
        public char? Situacao { get; set; }
    }

    public class ObterNegociacoesResultModel
    {
        public string Contato { get; set; }
        public int Sequencia { get; set; }
        public DateTime DtaFormacao { get; set; }
        public string Veiculo { get; set; }
        public string Modelo { get; set; }
        public string DesModelo { get; set; }
        public decimal Valor { get; set; }
        public int Proposta { get; set; }
        public string Financeira { get; set; }
        public string Usuario { get; set; }
    }

    public class NegociacoesRecepcaoVeiculosFAAModel
    {
    }

    public class MotivoICMSDesoneradoModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }

    public class ObservacaoModel
    {
        [Required]
        [Range(0, 999999)]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99)]
        public int Revenda { get; set; }

        /// <summary>
        /// The bound is checked as a double, and an int can never exceed int.MaxValue, so only the
        /// lower bound of 0 can reject a value here.
        /// </summary>
        [Required]
        [Range(0, 9999999999)]
        public int Contato { get; set; }

        [MaxLength(400)]
        public string Observacao { get; set; }
    }
}
