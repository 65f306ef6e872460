/*
 * Shapes bank data for the Credere-named models. VeiPostBancoCredereModel carries client and
 * Credere ids and names, and VeiBancoCredereModel adds an Id. ReturnBancoCredereModel takes a JSON
 * reply whose "banks" array Newtonsoft maps into BancosCredereModel items.
 * SelRegistroBancoCredereModel is a flat row of code, description and apelido.
 */
using System;
using RestSharp;
using System.Collections.Generic;
using System.Linq.Expressions;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.Cadastros
{
    /// <summary>
    /// Holds the same fields as VeiPostBancoCredereModel plus a required Id in 1..999999.
    /// </summary>
    public class VeiBancoCredereModel : VeiPostBancoCredereModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Id { get; set; }
    }

    public class VeiPostBancoCredereModel
    {
    
        [Required]
        [Range(1, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int CodCliente { get; set; }

        [Required]
        [Range(1, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int IdCredere { get; set; }


        /// <summary>
        /// MaxLength caps the name at 70 characters when validated; null passes.
        /// </summary>
        [MaxLength(70)]
        public string NomeCliente { get; set; }


        [MaxLength(100)]
        public string NomeCredere { get; set; }


    }

    public class ReturnBancoCredereModel
    {
        [JsonProperty(PropertyName = "banks")]
        public List<BancosCredereModel> Bancos { get; set; }
    }


    public class BancosCredereModel
    {
        /// <summary>
        /// JsonProperty maps the JSON keys id, name and tradename onto these properties during
        /// Newtonsoft serialization and deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int Codigo { get; set; }


        [JsonProperty(PropertyName = "name")]
        public string Descricao { get; set; }


        [JsonProperty(PropertyName = "tradename")]
        public string Apelido { get; set; }
    }    


    public class SelRegistroBancoCredereModel
	{
        public int codigo { get; set; }
        public string descricao { get; set; }
        public string apelido { get; set; }


        /// <summary>
        /// The parameterless constructor lets serializers create the object before setting
        /// properties; the other sets all three fields in one call.
        /// </summary>
        public SelRegistroBancoCredereModel() { }

        public SelRegistroBancoCredereModel(int codigo, string descricao, string apelido)
        {
            this.codigo = codigo;
            this.descricao = descricao;
            this.apelido = apelido;
        }
    }



}
