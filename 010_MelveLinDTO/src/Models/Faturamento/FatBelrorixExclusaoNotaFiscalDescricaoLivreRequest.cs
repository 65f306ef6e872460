/*
 * Carries the keys that pick out one free-description invoice record to remove: order, invoice
 * number and series, transaction type and counter. Nothing here validates them, and numbers absent
 * from incoming JSON stay at zero.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.Enums;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatBelrorixExclusaoNotaFiscalDescricaoLivreRequest
    {
        public int Pedido { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
    }
}
