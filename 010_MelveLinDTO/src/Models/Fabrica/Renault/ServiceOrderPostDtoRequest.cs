/*
 * Flat form of a whole service order built from the DTO classes. It holds the identification,
 * issuer, client, vehicle and miscellaneous data, a list of requests whose services carry their
 * parts, and a list of invoices. It also carries the BIR and CNPJ identifiers, a protocol string
 * and an untyped DataContext.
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
    public class ServiceOrderPostDtoRequest
    {
        public string CreateDate { get; set; }
        public string Updated { get; set; }
        /// <summary>
        /// CODBir is an int here while BIR codes elsewhere are strings, so an unset value reads 0.
        /// </summary>
        public int CODBir { get; set; }
        public string CNPJBir {get;set;}
        public string CNPJMatriz {get;set;}
        public IdeServiceOrdersDto Ide {get;set;}
        public EmissorServiceOrdersDto Emissor {get;set;}
        public ClienteServiceOrdersDto Cliente {get;set;}
        public VeiculoServiceOrdersDto Veiculo {get;set;}
        public DiversosServiceOrdersDto Diversos {get;set;}
        /// <summary>
        /// Neither list has an initializer, so both stay null until assigned.
        /// </summary>
        public List<SolicitacoServiceOrdersDto> Solicitacoes {get;set;}
        public List<NotaFiscalServiceOrdersDto> Notas {get;set;}
        public string Protocolo {get;set;}
        public object DataContext { get;set; }
    }
}
