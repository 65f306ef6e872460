/*
 * Identifies one individual inventory adjustment to print, by Empresa, Revenda, ItemEstoque,
 * invoice number, Serie and Contador, along with Usuario and Motivo. TipoAjuste may be null.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class ImprimirAjusteIndividualInventarioRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Motivo { get; set; }
        public int ItemEstoque { get; set; }
        public Int64 NumeroNotaFiscal { get; set; }
        public string Serie { get; set; }
        public int Contador { get; set; }
        public int? TipoAjuste { get; set; }

    }
}
