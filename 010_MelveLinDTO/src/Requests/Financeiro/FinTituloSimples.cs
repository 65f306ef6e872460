/*
 * A flat title record: key fields, three dates, Valor and Status. The dates are not nullable, so a
 * date with nothing to carry holds default(DateTime).
 */
using System;

namespace MelveLin.DTO.Requests.Financeiro {
    public class FinTituloSimples {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Titulo { get; set; }

        public string Duplicata { get; set; }

        public string Tipo { get; set; }

        public DateTime DtaEmissao { get; set; }

        public DateTime DtaVencimento { get; set; }

        public DateTime DtaPagamento { get; set; }

        public Decimal Valor { get; set; }

        public string Status { get; set; }
    }
}
