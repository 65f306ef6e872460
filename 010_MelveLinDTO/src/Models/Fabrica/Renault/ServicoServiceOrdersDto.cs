/*
 * Flat service line of a request. It holds the code, description, value and EDR code as strings,
 * an int item number, its parts in Pecas and an untyped DataContext.
 */
using System.Collections.Generic;
using MelveLin.Infra;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;
using MelveLin.Utils;
using System.Net.Http;
using System.Net.Http.Headers;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class ServicoServiceOrdersDto{
        public int InfOSMoNumItemServ { get; set; }
        public string InfOSMoCodServ { get; set; }
        public string InfOSMoDescServico { get; set; }
        public string InfOSMoValorSer { get; set; }
        public string InfOSMoCodEDR { get; set; }
        /// <summary>
        /// No initializer, so Pecas is null until a list is assigned, and a list must be created
        /// before any part is added.
        /// </summary>
        public List<PecaServiceOrdersDto> Pecas { get; set; }
        public object DataContext { get; set; }
    }
}
