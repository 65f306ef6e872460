/*
 * Pairs an Indice and NotaFiscal with an Operacao text, the same two keys as
 * AcertaPisCofinsItemModel.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class AcertaPisCofinsModel
    {
        public Int32 Indice { get; set; }

        public Int64 NotaFiscal { get; set; }

        public string Operacao { get; set; }
    }
}
