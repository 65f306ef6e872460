/*
 * Same shape as ExecutaGeracaoPedidosRequest: the non-nullable dates default to DateTime.MinValue,
 * and EmpresaRevenda is a free string beside the two ints.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class ExecutaGeracaoPedidosVwRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public DateTime DataInicial { get; set; }

        public DateTime DataFinal { get; set; }

        public string EmpresaRevenda { get; set; }
    }
}
