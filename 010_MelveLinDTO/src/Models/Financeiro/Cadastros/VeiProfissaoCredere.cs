/*
 * Describes profession mappings and the domain reply their values come from.
 * VeiPostProfissaoCredereModel links CodProfissao to profession and occupation identifiers and
 * their descriptions, and VeiProfissaoCredereModel adds an Id. ReturnDominiosCredereModel reads a
 * JSON object whose "data" field holds "profession" and "occupation" arrays. Each item in those
 * arrays gives a credere_identifier string and a label. The two SelRegistro types carry the same
 * string code and description pair, one type for each array.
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
    /// Adds a required Id in 1..999999 to the fields inherited from the post model.
    /// </summary>
    public class VeiProfissaoCredereModel : VeiPostProfissaoCredereModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
        public int Id { get; set; }
    }

    public class VeiPostProfissaoCredereModel
    {
    
        /// <summary>
        /// The range 1..9999 allows at most four digits, so 0 and 10000 both fail.
        /// </summary>
        [Required]
        [Range(1, 9999, ErrorMessage = "O valor deve estar entre 1 e 9999.")]
        public int CodProfissao { get; set; }

        /// <summary>
        /// Required rejects null or blank text, and MaxLength rejects anything over 200 characters.
        /// </summary>
        [Required]
        [MaxLength(200)]
        public string ProfissaoCredere { get; set; }


        [MaxLength(200)]
        public string OcupacaoCredere { get; set; }


        [MaxLength(200)]
        public string DescProfissaoCredere { get; set; }

        [MaxLength(200)]
        public string DescOcupacaoCredere { get; set; }
    }



    public class ReturnDominiosCredereModel
    {
        [JsonProperty(PropertyName = "data")]
        public DominioModel Dominio { get; set; }
    }


    public class DominioModel
    {
        [JsonProperty(PropertyName = "profession")]
        public List<ItenDominioCredereModel> Prosfissoes { get; set; }

        [JsonProperty(PropertyName = "occupation")]
        public List<ItenDominioCredereModel> Ocupacao { get; set; }
    }

    public class ItenDominioCredereModel
    {
        /// <summary>
        /// These codes are strings, so rows built from them keep codigo as a string, unlike the int
        /// codes of the bank and store rows.
        /// </summary>
        [JsonProperty(PropertyName = "credere_identifier")]
        public string Codigo { get; set; }


        [JsonProperty(PropertyName = "label")]
        public string Descricao { get; set; }

       
    }    


    public class SelRegistroProfissaoCredereModel
    {
        public string codigo { get; set; }
        public string descricao { get; set; }

      

        public SelRegistroProfissaoCredereModel() { }

        public SelRegistroProfissaoCredereModel(string codigo, string descricao)
        {
            this.codigo = codigo;
            this.descricao = descricao;
      
        }
    }

    public class SelRegistroOcupacaoCredereModel
    {
        public string codigo { get; set; }
        public string descricao { get; set; }



        public SelRegistroOcupacaoCredereModel() { }

        public SelRegistroOcupacaoCredereModel(string codigo, string descricao)
        {
            this.codigo = codigo;
            this.descricao = descricao;

        }
    }


}
