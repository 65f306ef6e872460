/*
 * Holds one row of storage invoice details: document date, invoice number and series, total,
 * quantity, item, client and user, plus the day counts DiasAvisaArmazenagem and
 * DiasfatArmazenagem. Vendedor is the only nullable member, and no validation attributes are
 * applied.
 */
using MelveLin.DTO.Models.Faturamento;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class RecuperarDetalhesNotasiscalArmazenagemResult
    {
        public DateTime DtaDocumento { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public decimal ValTotal { get; set; }
        public int Quantidade { get; set; }
        public string ItemEstoquePub { get; set; }
        public int Ordem { get; set; }
        public int Cliente { get; set; }
        public int DiasAvisaArmazenagem { get; set; }
        public int DiasfatArmazenagem { get; set; }
        public string TipoTransacao { get; set; }
        public long Contato { get; set; }
        public int? Vendedor { get; set; }
        public int Usuario { get; set; }
        public string Identificacao { get; set; }
    }
}
