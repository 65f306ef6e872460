/*
 * Flat identification data of a service order with no JSON names. It holds strings for dates,
 * names and status, an int order number and an untyped DataContext.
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
    public class IdeServiceOrdersDto{
        /// <summary>
        /// An int, unlike the string Num in IdeServiceOrders. Its default is 0, so an unset number
        /// and an order numbered 0 cannot be told apart.
        /// </summary>
        public int InfOSIdeNum { get; set; }
        public string InfOSIdeDataAbertura { get; set; }
        public string InfOSIdePrazoPrometido { get; set; }
        public string InfOSIdeDataFechamento { get; set; }
        public string InfOSIdeDataCancelamento { get; set; }
        public string InfOSIdeDataEntrega { get; set; }
        public string InfOSIdeDataAgendamento { get; set; }
        public string InfOSIdeNomeRespAgendamento { get; set; }
        public string InfOSIdeNomeConsultor { get; set; }
        public string InfOSIdeNomeEntrega { get; set; }
        public string InfOSIdeClAguarda { get; set; }
        public string InfOSIdeVerProc { get; set; }
        public string InfOSIdeClRetorno { get; set; }
        public string InfOSIdeStatus { get; set; }
        public string InfOSIdeCPFConsultor { get; set; }
        public object DataContext { get; set; }
    }
}
