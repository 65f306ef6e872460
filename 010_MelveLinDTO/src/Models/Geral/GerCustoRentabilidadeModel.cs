/*
 * Pairs a stored cost-profitability percentage, keyed by four required integers, with a search
 * object whose optional text, month and list-all fields filter lookups of those records.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Geral
{
    public class GerCustoRentabilidadeModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Departamento { get; set; }
        [Required]
        public int AnoMes { get; set; }

        /// <summary>
        /// Not Required, so an unset value stays 0.
        /// </summary>
        public decimal Percentual { get; set; }
    }

    public class BuscaCustoRentabilidade
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? EmpresaRevenda { get; set; }
        public string? Departamento { get; set; }
        public int? AnoMes { get; set; }
        public bool ListarTodos { get; set; }
    }
}
