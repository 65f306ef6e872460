/*
 * Carries Empresa, Revenda and a DataInicial to DataFinal range that nothing here checks for
 * order; unset dates stay DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class ExecutaGeracaoPedidosRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public DateTime DataInicial { get; set; }

        public DateTime DataFinal { get; set; }

        public string EmpresaRevenda { get; set; }
    }
}
