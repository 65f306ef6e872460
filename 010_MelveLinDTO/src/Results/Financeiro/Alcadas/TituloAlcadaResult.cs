using MelveLin.DTO.Models.Financeiro;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Financeiro.Alcadas
{
    /// <summary>
    /// Bill row for approval limits, extending FinTituloModel. The Range on CentroCusto only takes
    /// effect where data annotations are validated, and its message mentions revenda although it
    /// guards the cost centre.
    /// </summary>
    public class TituloAlcadaResult : FinTituloModel
    {
        /// <summary>
        /// Nome do cliente.
        /// </summary>
        public string NomeCliente { get; set; }

        /// <summary>
        /// Centro de custo.
        /// </summary>
        [Range(1, 999999, ErrorMessage = "Identificador de revenda pode ter um máximo de 6 digitos")]
        public int CentroCusto { get; set; }

        /// <summary>
        /// Situação do título.
        /// </summary>
        public string Situacao { get; set; }

        /// <summary>
        /// Valor.
        /// </summary>
        public decimal Valor { get; set; }
    }
}
