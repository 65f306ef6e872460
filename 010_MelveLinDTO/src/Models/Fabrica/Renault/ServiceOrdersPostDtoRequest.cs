/*
 * Five string parameters: a BIR code and CNPJ, CnpjMatriz, a parent BIR code and an OsProc value.
 * None has a JSON name or validation, so empty or null values pass through.
 */
using MelveLin.Infra;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Http;
using MelveLin.Utils;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class ServiceOrdersPostDtoRequest{
        public string CodigoBir { get; set; }
        public string CnpjBir { get; set; }
        public string CnpjMatriz { get; set; }
        public string OsProc { get; set; }
        public string CodigoBirPai { get; set; }
    }
}
