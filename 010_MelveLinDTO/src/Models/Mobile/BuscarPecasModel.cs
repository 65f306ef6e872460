/*
 * Carries the parameters of a parts search and a small holder for department markup settings. The
 * search parameters are company and dealer, text or code filters, pricing and stock flags, and
 * paging values. Both types only hold data, and no member checks or relates the fields.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace MelveLin.DTO.Models.Mobile
{
    public class BuscarPecasModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodigoAgenda { get; set; }
        public string Descricao { get; set; }
        public int CodigoUsuario { get; set; }
        [DefaultValue(false)]
        public bool PrecoSiteVW { get; set; }
        [DefaultValue(false)]
        public bool UsaMarkUp { get; set; }
        public int CodigoPeca { get; set; }
        public string ListaCodigoPeca { get; set; }
        public bool PesquisaDescricaoExata { get; set; }
        [DefaultValue(false)]
        public bool SomenteQuantidadeDisponivel { get; set; }
        [DefaultValue(false)]
        public bool SomenteItensAtivo { get; set; }
        public int NumeroPagina { get; set; }
        public int RegistrosPorPagina { get; set; }
        /// <summary>
        /// Starts as an empty list, so items can be added to a new instance without a null check.
        /// </summary>
        public List<int> ListaItensEstoque { get; set; } = new List<int>();
    }
    /// <summary>
    /// Usado apenas dentro do procedimento
    /// </summary>
    public class DeptosMarkupModel
    {
        /// <summary>
        /// DefaultValue does not initialize the property, so UsaPrecoMarkup is null on a new
        /// instance until it is set.
        /// </summary>
        [DefaultValue('N')]
        public char? UsaPrecoMarkup { get; set; }
        public string DeptosQueUsamPrecoMarkup { get; set; }
    }
}
