/*
 * One movement row with invoice identification, a transaction type code and description, customer
 * and salesperson names, and optional OS data.
 */
using System;
namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarMovimentosResponse
    {
        /// <summary>
        /// Empresa and Revenda are non-nullable here, while the invoice and OS fields may be null.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int? Contador { get; set; }
        public DateTime? DtaProcessamento { get; set; }
        public string TipoTransacao { get; set; }
        public string DesTipoTransacao { get; set; }
        public string NomeCliente { get; set; }
        public int? NroOs { get; set; }
        public string TipoOs { get; set; }
        public int? NroVirada { get; set; }
        public int? Kilometragem { get; set; }
        public string NomeVendedor { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// VendaDireta is a string, not a bool.
        /// </summary>
        public string VendaDireta { get; set; }
    }
}
