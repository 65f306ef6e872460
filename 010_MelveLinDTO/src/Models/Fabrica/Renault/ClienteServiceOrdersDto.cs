/*
 * Flat client data of a service order, with no JSON names. It has 19 string properties, the same
 * count as ClientServiceOrders, plus an untyped DataContext slot. Every value is a string here,
 * including those typed object in ClientServiceOrders.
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
    public class ClienteServiceOrdersDto
    {
        public string InfOSClienteNome { get; set; }
        public string InfOSClienteEndereco { get; set; }
        public string InfOSClienteEnderecoNumero { get; set; }
        public string InfOSClienteEnderecoComplemento { get; set; }
        public string InfOSClienteEnderecoBairro { get; set; }
        public string InfOSClienteCEP { get; set; }
        public string InfOSClienteCidade { get; set; }
        public string InfOSClienteEstado { get; set; }
        public string InfOSClienteOutroDocTipo { get; set; }
        public string InfOSClienteOutroDoc { get; set; }
        public string InfOSClienteCPF { get; set; }
        public string InfOSClienteCNPJ { get; set; }
        public string InfOSClienteRG { get; set; }
        public string InfOSClienteIE { get; set; }
        public string InfOSClienteFoneResi { get; set; }
        public string InfOSClienteFoneCel { get; set; }
        public string InfOSClienteFoneCom { get; set; }
        public string InfOSClienteEmail { get; set; }
        public string InfOSClienteTipo { get; set; }
        /// <summary>
        /// Typed object, so it takes any value, and no property in this class constrains it.
        /// </summary>
        public object DataContext { get; set; }
    }
}
