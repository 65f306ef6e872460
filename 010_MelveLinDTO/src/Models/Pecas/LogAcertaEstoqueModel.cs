/*
 * Holds an item number, its ItemEstoquePub code and a note. Two result lists use this model.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class LogAcertaEstoqueModel
    {
        public Int32 ItemEstoque { get; set; }

        public string ItemEstoquePub { get; set; }

        public string Observacao { get; set; }
    }
}
