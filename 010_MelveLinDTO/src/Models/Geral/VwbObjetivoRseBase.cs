/*
 * Mirrors FatObjetivoGasBase with the same four Required keys and optional Semana and Mes, but
 * with a different set of nullable counts, from Telcnp to VendasFinanciamento.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class VwbObjetivoRseBase
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Vendedor { get; set; }
        [Required]
        public int Ano { get; set; }
        /// <summary>
        /// Semana and Mes are both nullable and unchecked, so a record may set either one, both or
        /// neither.
        /// </summary>
        public int? Semana { get; set; }
        public int? Mes { get; set; }
        public int? Telcnp { get; set; }
        public int? Telacp { get; set; }
        public int? ClienteOficina { get; set; }
        public int? Espontaneos { get; set; }
        public int? Retorno { get; set; }
        public int? Necessidades { get; set; }
        public int? TestDrive { get; set; }
        public int? Negociacao { get; set; }
        public int? VendasShowroom { get; set; }
        public int? VendasTotais { get; set; }
        public int? VendasFinanciamento { get; set; }
    }
}
