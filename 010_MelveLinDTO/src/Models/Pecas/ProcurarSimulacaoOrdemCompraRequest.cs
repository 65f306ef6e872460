/*
 * Holds search filters for the purchase-order simulation: a required company plus an optional item
 * code, description, nullable item number and the selected groups as one string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ProcurarSimulacaoOrdemCompraRequest
    {

        [Required]
        public int Empresa { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public int? ItemEstoque { get; set; }
        public string GruposSelecionados { get; set; }
    }
}
