/*
 * Extends BuscaSelRegistro with required Empresa and RevendaOrigem ints and an optional
 * RevendaVendedorVeiculo.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroVendedorVeiculoRequest : BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int RevendaOrigem { get; set; }
        /// <summary>
        /// Nullable, so unlike RevendaOrigem it can be omitted.
        /// </summary>
        public int? RevendaVendedorVeiculo { get; set; }
    }
}
