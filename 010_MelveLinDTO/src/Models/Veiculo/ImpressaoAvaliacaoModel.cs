/*
 * Request and result shapes for printing an evaluation. The request names the company, dealership,
 * user and evaluation number. The result extends InfoRevendaModel with everything the printed
 * sheet shows: the full evaluation; its service, photo, accessory, optional and component lists;
 * and the owner, client, evaluator, seller, colour and fuel texts.
 */
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ImpressaoAvaliacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Avaliacao { get; set; }
    }

    public class ImpressaoAvaliacaoModel : InfoRevendaModel
    {
        public VeiAvaliacaoModelCompleta AvaliacaoInfo { get; set; }
        public List<AvalicaoServFotosModel> ListaServicoFotos { get; set; }
        public List<Cadastro.VeiAvaliacaoServModel> ListaServico { get; set; }
        public List<AvaliacaoAcessoriosOpcionaisModel> ListaAcessoriosOpcionais { get; set; }
        public List<VeiAvaliacaoOpcAtivoModel> ListaOpcional { get; set; }
        public List<VeiAvaliacaoCompAtivoModel> ListaComponentes { get; set; }
        /// <summary>
        /// Flags such as this one and CampoValorAvaliadoVisible let the printed sheet show or hide
        /// the model description and the appraised value field.
        /// </summary>
        public bool DesModeloVisible { get; set; }
        public string DesModeloCaption { get; set; }
        public string NomeProprietario { get; set; }
        public string NomeCliente { get; set; }
        public string Telefone { get; set; }
        public string AvaliadorNome { get; set; }
        public string VendedorNome { get; set; }
        public string CorDescricao { get; set; }
        public string NomeCampoChassi { get; set; }
        public string DesCombustivel { get; set; }
        public bool CampoValorAvaliadoVisible { get; set; }
    }
}
