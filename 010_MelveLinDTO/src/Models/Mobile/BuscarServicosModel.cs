/*
 * Holds the filters for a service search: company, dealer, summary description, vehicle model and
 * service codes, exact-match and no-model flags, and a price policy code.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Mobile
{
    /// <summary>
    /// Parâmetros para buscar serviços
    /// </summary>
   public class BuscarServicosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string DescricaoResumida { get; set; }
        public string CodigoModeloVeiculo { get; set; }
        public string CodigoServico { get; set; }
        public bool PesquisaDescricaoExata { get; set; }
        public bool PesquisaSemModeloVeiculo { get; set; }
        public int CodigoPoliticaPreco { get; set; }
        /// <summary>
        /// Starts empty rather than null on a new instance.
        /// </summary>
        public List<int> ListaCodigoServico { get; set; } = new List<int>(); 
    }
}
