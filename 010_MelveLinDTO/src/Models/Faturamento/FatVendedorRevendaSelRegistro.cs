/*
 * Extends BuscaSelRegistro with Empresas and Revendas as strings, bound by attribute to the
 * EMPRESA and REVENDA columns.
 */
using MelveLin.Utils.CNPComponentes;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatVendedorRevendaSelRegistro : BuscaSelRegistro
    {
        [Column("EMPRESA")]
        public string Empresas { get; set; }

        [Column("REVENDA")]
        public string Revendas { get; set; }
    }
}
