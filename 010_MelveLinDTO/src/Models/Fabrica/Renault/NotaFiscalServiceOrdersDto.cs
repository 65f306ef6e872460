/*
 * Flat invoice data of a service order, seven strings with no JSON names. Unlike the other DTOs
 * here it has no DataContext slot.
 */
using MelveLin.Infra;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;
using MelveLin.Utils;
using System.Net.Http;
using System.Net.Http.Headers;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class NotaFiscalServiceOrdersDto{
        /// <summary>
        /// Number and series are strings, so leading zeros survive as given.
        /// </summary>
        public string InfOsNfeNumNota { get; set; }
        public string InfOsNfeNumSerie { get; set; }
        public string InfOsNfeTipo { get; set; }
        public string InfOsNfeCategoria { get; set; }
        public string InfOsNfeCnpjBir { get; set; }
        public string InfOsNfeCodigoBir { get; set; }
        public string InfOsNfeNumOs { get; set; }
    }
}
