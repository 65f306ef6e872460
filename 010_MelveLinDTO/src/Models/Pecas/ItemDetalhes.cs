/*
 * Holds dates, ABC/XYZ classes and average cost for one item. The dates are non-nullable, so an
 * absent date shows up as DateTime.MinValue, and an unset class shows up as '\0'.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class ItemDetalhes
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int ItemEstoque { get; set; }

        public DateTime DtaSaida { get; set; }

        public DateTime DtaUltEntrada { get; set; }

        public DateTime DtaUltCompra { get; set; }

        public char ClassAbc { get; set; }

        public char ClassXyz { get; set; }

        public double CustoMedio { get; set; }
    }
}
