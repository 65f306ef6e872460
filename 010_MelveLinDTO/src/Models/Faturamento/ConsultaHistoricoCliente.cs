/*
 * Holds the filters of a customer history query: the Empresa and Revenda codes, an optional
 * customer name or code, an optional date range, and the free-form Transacoes and EmpresaRevenda
 * strings.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaHistoricoCliente
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public string NomeCliente { get; set; }

        public int? Cliente { get; set; }

        public DateTime? DataInicial { get; set; }

        public DateTime? DataFinal { get; set; }

        public string Transacoes { get; set; }

        public string EmpresaRevenda { get; set; }
    }
}
