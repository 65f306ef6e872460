/*
 * Identifies one item of an invoice by Indice, NotaFiscal and Item, plus a one-character Tipo.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class AcertaPisCofinsItemModel
    {
        public Int32 Indice { get; set; }

        public Int64 NotaFiscal { get; set; }

        public Int32 Item { get; set; }

        public Char Tipo { get; set; }
    }
}
