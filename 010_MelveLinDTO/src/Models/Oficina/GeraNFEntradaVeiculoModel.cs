/*
 * Identifies a service order by Empresa, Revenda and NroOs, and carries a vehicle value plus
 * optional invoice data: number, series, transaction type, counter and two bool? choices.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class GeraNFEntradaVeiculoModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Número da empresa deve estar entre 1 e 99.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Número da revenda deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        [Required]
        public int NroOs { get; set; }

        /// <summary>
        /// Json.NET skips this property when reading and when writing. A JSON body cannot set it,
        /// it never appears in output, and it stays null until code assigns it.
        /// </summary>
        [JsonIgnore]
        public int? Cliente { get; set; }
        public decimal ValorVeiculo { get; set; }
        public bool? DigitarNFDescricaoLivre { get; set; }
        public bool? GerarNF { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string? SerieNotaFiscal { get; set; }
        public string? TipoTransacao { get; set; }
        public int? Contador { get; set; }
    }
}
