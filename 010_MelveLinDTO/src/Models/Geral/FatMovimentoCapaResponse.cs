/*
 * Returns the request fields, with their validation attributes, plus a model code, a client, an
 * optional department and a date.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class FatMovimentoCapaResponse : FatMovimentoCapaRequest
    {
        public string CodigoModeloNFUsoFiscal { get; set; }
        public int Cliente { get; set; }
        public int? Departamento { get; set; }
        public DateTime DataEntradaSaida { get; set; }
    }
}
