/*
 * Has the same three fields as LogAcertaEstoqueModel but is a separate type that cannot be
 * assigned to it.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class LogAcertaEstoqueTerceirosModel
    {
        public Int32 ItemEstoque { get; set; }

        public string ItemEstoquePub { get; set; }

        public string Observacao { get; set; }
    }
}
