/*
 * Holds Empresa, Revenda, Vendedor and Ano, all required, an optional Semana or Mes, and nullable
 * counts from Prospeccao to VendasQtd; FatObjetivoGas, FatObjetivoGasNomeVendedor and Pesquisa
 * build on it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class FatObjetivoGasBase
    {
        /// <summary>
        /// Required never fails on these non-nullable ints, because only null fails it.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Vendedor { get; set; }
        [Required]
        public int Ano { get; set; }
        public int? Semana { get; set; }
        public int? Mes { get; set; }
        public int? Prospeccao { get; set; }
        public int? Comparecidos { get; set; }
        public int? Espontaneos { get; set; }
        public int? Retorno { get; set; }
        public int? TestDrive { get; set; }
        public int? Negociacao { get; set; }
        public int? VendasQtd { get; set; }
    }
}
