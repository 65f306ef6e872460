/*
 * One row that sets an accounted value beside an inventory value for a document, transaction type,
 * date and operation. DiferenciaLiquida is stored as given, and no property keeps it in step with
 * the other two values.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class ComparaCtbModel
    {
        public Int64? Documento { get; set; }

        public string TipoTran { get; set; }

        public DateTime Data { get; set; }

        public Int64? Operacao { get; set; }

        public Decimal ValorContabilizado { get; set; }

        public Decimal ValorInventario { get; set; }

        public Decimal DiferenciaLiquida { get; set; }

        public Decimal FretePf { get; set; }

        public string Observacao { get; set; }

    }
}
