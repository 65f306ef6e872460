/*
 * Filter for third-party piece queries, with required Empresa and Revenda, an optional item, an
 * optional date range and a transfer flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Pecas.Model
{
    public class FiltroPecasTerceirosModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }
        public int? ItemEstoque { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        public bool IncluiTransferidosParaTerceiros { get; set; }
    }
}
