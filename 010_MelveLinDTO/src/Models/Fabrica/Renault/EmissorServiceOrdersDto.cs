/*
 * Issuer data of a service order, a BIR code and a name kept as strings, with an untyped
 * DataContext slot.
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
    public class EmissorServiceOrdersDto{
        public string InfOSEmiCodigoBIR { get; set; }
        public string InfOSEmiNomeconc { get; set; }
        public object DataContext { get; set; }
    }
}
