/*
 * One rental row with Empresa, Revenda, invoice number and series. Every numeric and date field is
 * nullable, so missing data stays null rather than becoming zero.
 */
using System;
namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class ListarLocacoesResponse
    {
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public int? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int? Contador { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }
        public int? Contrato { get; set; }
        public int? Vendedor { get; set; }
        public string NomeVendedor { get; set; }
        public string Status { get; set; }
    }
}
