/*
 * Searches parts for a branch, paged through NumeroPagina and RegistrosPorPagina, with four
 * boolean switches that narrow the result.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Requests.Mobile
{
    public class BuscarPecasRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoAgenda { get; set; }
        public string Descricao { get; set; }
        public string CodigoUsuario { get; set; }
        /// <summary>
        /// DefaultValue is metadata only; an omitted bool is false because that is the type's
        /// default, not because of the attribute.
        /// </summary>
        [DefaultValue(false)]
        public bool PrecoSiteVW { get; set; }
        /// <summary>
        /// Holds a single part code; ListaCodigoPeca is a separate plain string.
        /// </summary>
        public string CodigoPeca { get; set; } 
        public string ListaCodigoPeca { get; set; }
        [DefaultValue(false)]
        public bool PesquisaDescricaoExata { get; set; }
        [DefaultValue(false)]
        public bool SomenteQuantidadeDisponivel { get; set; }
        [DefaultValue(false)]
        public bool SomenteItensAtivo { get; set; }
        public int NumeroPagina { get; set; }
        public int RegistrosPorPagina { get; set; }
    }
}
