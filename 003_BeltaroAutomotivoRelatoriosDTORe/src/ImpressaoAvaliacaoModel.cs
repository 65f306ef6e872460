/*
 * Print payload for a vehicle evaluation: it inherits InfoRevendaModel and bundles the
 * VeiAvaliacaoModelCompleta record with its service, photo, optional, accessory and component
 * lists, plus display strings and visibility flags. The lists have no initialiser, so each is null
 * unless set.
 */
using Beltaro.Automotivo.Relatorios.DTO.Model;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class ImpressaoAvaliacaoModel : InfoRevendaModel
    {
        public VeiAvaliacaoModelCompleta? AvaliacaoInfo { get; set; }
        public IList<AvalicaoServFotosModel> ListaServicoFotos { get; set; }
        public IList<VeiAvaliacaoServModel> ListaServico { get; set; }
        public IList<VeiAvaliacaoOpcAtivoModel> ListaOpcional { get; set; }
        public IList<AvaliacaoAcessoriosOpcionaisModel> ListaAcessoriosOpcionais { get; set; }
        public IList<VeiAvaliacaoCompAtivoModel> ListaComponentes { get; set; }
        /// <summary>
        /// Nullable bool, so it has three states: true, false or unset.
        /// </summary>
        public bool? DesModeloVisible { get; set; }
        public string? DesModeloCaption { get; set; }
        public string? NomeProprietario { get; set; }
        public string? NomeCliente { get; set; }
        public string? Telefone { get; set; }
        public string? AvaliadorNome { get; set; }
        public string? VendedorNome { get; set; }
        public string? CorDescricao { get; set; }
        public string? NomeCampoChassi { get; set; }
        public string? DesCombustivel { get; set; }
        public bool? CampoValorAvaliadoVisible { get; set; }
    }
}
