/*
 * Searches services in a branch by description, vehicle model, one code or a code list, and a
 * price policy.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Requests.Mobile
{
    public class BuscarServicosRequest
    {
        public FilialRequest Filial { get; set; }
        public string Descricao { get; set; }
        public string CodigoModeloVeiculo { get; set; }
        public string CodigoServico { get; set; }
        public string ListaCodigoServico { get; set; }
        /// <summary>
        /// As in BuscarPecasRequest, DefaultValue(false) only records the bool default and does not
        /// change what an omitted value becomes.
        /// </summary>
        [DefaultValue(false)]
        public bool PesquisaDescricaoExata { get; set; }
        [DefaultValue(false)]
        public bool PesquisaSemModeloVeiculo	{ get; set; }
        public int CodigoPoliticaPreco { get; set; }
    }
}
