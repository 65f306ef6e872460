/*
 * Defines code and description pairs that fill three option lists, two with integer codes and one
 * with string codes. Each pair receives its values in its constructor, and the public setters can
 * change them later.
 */
using System.Collections.Generic;
namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaParametroValoresDefaultModel
    {
        public List<ScaCodigoIntDescricaoModel> ListaSecurityprotocol { get; set; }
        public List<ScaCodigoIntDescricaoModel> ListaAutooffsetreset { get; set; }
        public List<ScaCodigoDescricaoModel> ListaTopicoAtivo { get; set; }
    }

    public class ScaCodigoDescricaoModel
    {
        /// <summary>
        /// Both values are required at creation but neither is checked, so null or empty strings
        /// are kept as given.
        /// </summary>
        public ScaCodigoDescricaoModel(string codigo, string descricao)
        {
            this.Codigo = codigo;
            this.Descricao = descricao; 
        }

        public string Codigo { get; set; }
        public string Descricao { get; set; }
    }

    public class ScaCodigoIntDescricaoModel
    {
        public ScaCodigoIntDescricaoModel(int codigo, string descricao)
        {
            this.Codigo = codigo;
            this.Descricao = descricao;
        }

        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
