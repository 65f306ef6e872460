/*
 * Miscellaneous service order details with no JSON names, held as 15 strings plus an untyped
 * DataContext. They cover the estimated value, warranty and mobility flags, budget revision,
 * authorization, contact, payment condition and next revision data. SeveralServiceOrders also has
 * 15 properties.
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
    public class DiversosServiceOrdersDto{
        public string InfOSDivVlEstimado { get; set; }
        public string InfOSDivObs { get; set; }
        public string InfOSDivServGarantia { get; set; }
        public string InfOSDivSerMobilidade { get; set; }
        public string InfOSDivRevisaoOrcam { get; set; }
        public string InfOSDivClienteSolPecas { get; set; }
        public string InfOSDivTotalGeral { get; set; }
        public string InfOSDivResponAutori { get; set; }
        /// <summary>
        /// Dates are plain strings, so no format is checked or parsed and any text set is carried
        /// unchanged.
        /// </summary>
        public string InfOSDivDataRespAutori { get; set; }
        public string InfOSDivResponContato { get; set; }
        public string InfOSDivTipoContato { get; set; }
        public string InfOSDivCondicaoPagamento { get; set; }
        public string InfOSDivMediaKMAtual { get; set; }
        public string InfOSDivProxRevisaoKM { get; set; }
        public string InfOSDivProxRevisaoData { get; set; }
        public object DataContext { get; set; }
    }
}
