/*
 * Maps a JSON reply holding a Stores list of Id/Name pairs. With no JsonProperty attributes,
 * Newtonsoft's default case-insensitive name matching binds the keys. SelRegistroLojaCredereModel
 * is a two-field row built from a code and a description.
 */
using System.Collections.Generic;
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Cadastros
{
    public class ReturnLojaCredereModel
    {       
        public List<LojaCredereModel> Stores { get; set; }
    }


    public class LojaCredereModel
    {       
        public int Id { get; set; }       
        public string Name { get; set; }
    }



    public class SelRegistroLojaCredereModel
    {
        public int codigo { get; set; }
        public string descricao { get; set; }

        public SelRegistroLojaCredereModel() { }

        public SelRegistroLojaCredereModel(int codigo, string descricao)
        {
            this.codigo = codigo;
            this.descricao = descricao;

        }
    }

}
