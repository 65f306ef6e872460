/*
 * Request and response shapes for creating a contact and for loading budget parameters at checkin.
 * CarregaParametrosValoresOrcamentoRequestModel wraps ManterCheckinRequestModel, which wraps
 * CheckinRequestModel with client, vehicle, solicitations, checklist items and evidences. The
 * response returns negotiation and checkbox flags, budgets, solicitations with parts and services,
 * and two member-less objects, Perguntas and MensagensMobile.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Mobile;

namespace MelveLin.DTO.Models.Mobile
{
    public class ParametroNovoContato
    {
        /// <summary>
        /// DataHoraContato starts as the string "0", not null. TipoAtendimento and TipoTrafego
        /// start as empty strings. Other strings such as Situacao and Chassi stay null. AnoAgenda,
        /// MesAgenda and PreVenda are set to 0, 0 and false.
        /// </summary>
        public ParametroNovoContato()
        {
            DataHoraContato = "0";
            TipoAtendimento = "";
            TipoTrafego = "";
            AnoAgenda = 0;
            MesAgenda = 0;
            PreVenda = false;
        }

        public string Situacao { get; set; }

        public string DesContato { get; set; }

        public string AtivoPassivo { get; set; }

        public string Origem { get; set; }

        public int Departamento { get; set; }

        /// <summary>
        /// Tipo and SubTipo are long, unlike the int Departamento and Forma.
        /// </summary>
        public long Tipo { get; set; }

        public long SubTipo { get; set; }

        public int Usuario { get; set; }

        public int Encaminhado { get; set; }

        public int Cliente { get; set; }

        public int Forma { get; set; }

        /// <summary>
        /// The only nullable code here; every other int reads 0 when omitted.
        /// </summary>
        public int? OrigemTrafego { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long ContatoOrigem { get; set; }

        public string DataHoraContato { get; set; }

        public string TipoAtendimento { get; set; }

        public string TipoTrafego { get; set; }

        public int AnoAgenda { get; set; }

        public int MesAgenda { get; set; }

        public bool PreVenda { get; set; }

        public string Chassi { get; set; }
    }

    /// <summary>
    /// All three values are strings, so callers compare text rather than bools.
    /// </summary>
    public class RetornoVeiculoImportadoCheckinModel
    {
        public string Importado { get; set; }

        public string Veiculo { get; set; }

        public string Aberto { get; set; }
    }

    /// <summary>
    /// Contato and NroCheckin are nullable, so the request can name either key or neither. The full
    /// checkin payload rides in Checkin.
    /// </summary>
    public class CarregaParametrosValoresOrcamentoRequestModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public long? Contato { get; set; }

        public int? NroCheckin { get; set; }

        public ManterCheckinRequestModel Checkin { get; set; }
    }

    /// <summary>
    /// Codes and switches such as CodigoUsuario, Modo and Checkout are strings; their accepted
    /// values are not fixed here.
    /// </summary>
    public class ManterCheckinRequestModel
    {
        public FilialRequest Filial { get; set; }

        public string CodigoUsuario { get; set; }

        public string CodigoAgenda { get; set; }

        public string CodigoConsultor { get; set; }

        public string Modo { get; set; }

        public string Checkout { get; set; }

        public string SincronizaInformacoesOrcamento { get; set; }

        public CheckinRequestModel Checkin { get; set; }
    }

    /// <summary>
    /// None of the lists has an initializer, so each is null unless sent. ItensChecklistCategoria
    /// and CodigosItemChecklistCategoria share the element type ItensChecklistCategoriaRequest.
    /// </summary>
    public class CheckinRequestModel
    {
        public int CodigoCheckin { get; set; }

        public string CodigoAgenda { get; set; }

        /// <summary>
        /// DtaInicio, DtaTermino and DataHora are strings, so their date format is left to whoever
        /// parses them.
        /// </summary>
        public string DtaInicio { get; set; }

        public string DtaTermino { get; set; }

        public int CodigoTipoVeiculo { get; set; }

        public string CodigoConsultor { get; set; }

        public string NomeConsultor { get; set; }

        public int NumeroPrisma { get; set; }

        public string CorPrisma { get; set; }

        public string DataHora { get; set; }

        public string Observacao { get; set; }

        public int NivelCombustivel { get; set; }

        public int CodigoClienteManter { get; set; }

        public int Quilometragem { get; set; }

        public string PlacaVeiculo { get; set; }

        public string Veiculo { get; set; }

        public string Proprietario { get; set; }

        public ClienteRequest Cliente { get; set; }

        public VeiculoRequest VeiculoCliente { get; set; }

        public List<ManterCheckinVWSolicitacaoRequest> Solicitacoes { get; set; }

        public List<ItensChecklistCategoriaRequest> ItensChecklistCategoria { get; set; }

        public List<ItensChecklistCategoriaRequest> CodigosItemChecklistCategoria { get; set; }

        public List<EvidenciaRequest> Evidencias { get; set; }

        public List<string> CodigosItemChecklist { get; set; }
    }

    /// <summary>
    /// Four Permite flags pair with four HabilitaCheckBox flags, for Interna, Externa, Garantia and
    /// Revisao. DataValidade reads DateTime.MinValue when unset.
    /// </summary>
    public class CarregaParametrosValoresOrcamentoResponseModel
    {
        public bool PermiteNegociarInterna { get; set; }

        public bool PermiteNegociarExterna { get; set; }

        public bool PermiteNegociarGarantia { get; set; }

        public bool PermiteNegociarRevisao { get; set; }

        public bool HabilitaCheckBoxInterna { get; set; }

        public bool HabilitaCheckBoxExterna { get; set; }

        public bool HabilitaCheckBoxGarantia { get; set; }

        public bool HabilitaCheckBoxRevisao { get; set; }

        public DateTime DataValidade { get; set; }

        public List<OfiOrcamentoModel> Orcamentos { get; set; }

        public List<SolicitacaoMobileSolicitacaoAtendimento> Solicitacoes { get; set; }

        public Perguntas Perguntas { get; set; }

        public MensagensMobile Mensagens { get; set; }
    }

    /// <summary>
    /// Pecas and Servicos share the same item type and have no initializers, so either can be null.
    /// </summary>
    public class SolicitacaoMobileSolicitacaoAtendimento
    {
        public int CodigoSolicitacao { get; set; }

        public int CodigoSolicitacaoOrigem { get; set; }

        public List<ItemMobileItemAtendimento> Pecas { get; set; }

        public List<ItemMobileItemAtendimento> Servicos { get; set; }
    }

    /// <summary>
    /// An item is identified by CodigoItem plus NroLancamento, the same pair
    /// ItemSolicitacaoManterCheckinModel carries.
    /// </summary>
    public class ItemMobileItemAtendimento
    {
        public string CodigoItem { get; set; }

        public int NroLancamento { get; set; }
    }

    /// <summary>
    /// Has no members, so JSON serializers write it as an empty object.
    /// </summary>
    public class Perguntas
    {
    }

    /// <summary>
    /// Perguntas holds no Pergunta, so this type is not reached from the response.
    /// </summary>
    public class Pergunta
    {
        public string Texto { get; set; }

        public List<OpcaoResposta> OpcaoResposta { get; set; }
    }

    public class OpcaoResposta
    {
        public string Opcao { get; set; }

        public bool Valor { get; set; }
    }

    /// <summary>
    /// Has no members, so it serializes as an empty object.
    /// </summary>
    public class MensagensMobile
    {
    }
}
