/*
 * Flat customer request of a service order, with an int item number, category, status and subtype
 * strings, its services in Servicos and an untyped DataContext.
 * ServiceOrderPostDtoRequest.Solicitacoes holds a list of these.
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
    public class SolicitacoServiceOrdersDto{
        public int InfOSSoliNumItemCli { get; set; }
        public string InfOSSoliDescCliente { get; set; }
        public string InfOSSoliCategoria { get; set; }
        public string InfOSSoliCategoriaDesc { get; set; }
        public string InfOSSoliStatus { get; set; }
        public string InfOSSoliSubtipoDealer { get; set; }
        public string InfOSSoliSubtipoFabrica { get; set; }
        public string InfOSSoliSubtipoDesc { get; set; }
        /// <summary>
        /// Null until a list is assigned; the services in it carry their own parts lists.
        /// </summary>
        public List<ServicoServiceOrdersDto> Servicos {get;set;}
        public object DataContext { get; set; }
    }
}
