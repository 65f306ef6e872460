/*
 * Flat part line held in ServicoServiceOrdersDto.Pecas, with an int item number, string values and
 * an untyped DataContext.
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
    public class PecaServiceOrdersDto{
        /// <summary>
        /// Int, so it reads 0 when never set.
        /// </summary>
        public int InfOSProdNumItemPeca { get; set; }
        public string InfOSProdRefPeca { get; set; }
        public string InfOSProdDescPeca { get; set; }
        public string InfOSProdQtde { get; set; }
        public string InfOSProdVlUni { get; set; }
        public string InfOSProdValor { get; set; }
        public object DataContext { get;set; }
    }
}
