/*
 * Part record for Simova sync, inheriting Filial and Local; the stock item id stays out of the
 * JSON.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaPecaSimovaModel : SincronizaSimovaModel
    {
        public string Descricao { get; set; }
        public string CodigoPeca { get; set; }
        [JsonIgnore]
        public int ItemEstoque { get; set; }
        public string Ativo { get; set; }
    }
}
