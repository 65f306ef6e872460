using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Results.Oficina.Atendimento;
using RestSharp.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Classe com os dados mínimos para atualizar um serviço solicitado na estrutura
    /// </summary>
    public class OfiServicoSolicitadoEstruturaUpdateModel
    {
        /// <summary>
        /// propriedade para atualizar os novos dados da estrutura
        /// </summary>
        public OfiServicoSolicitadoModel NovosDadosRegistro { get; set; }

        /// <summary>
        /// propriedade com os dados apenas para idenficar qual registro vai ser atualizado
        /// </summary>
        public OfiServicoSolicitadoBaseModel IdentificadorRegistro { get; set; }
    }

    /// <summary>
    /// Classe com os parâmetros padrões que deverá haver em todos os controllers de solicitação.
    /// </summary>
    public class OfiSolicitacaoPadraoModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda deve ter um máximo de 2 digitos e ser maior que 0.")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do número do contato
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Contato deve ter um máximo de 10 digitos.")]
        public long Contato { get; set; }

        /// <summary>
        /// Número do SRV
        /// </summary>   
        [Required]
        [Range(0, 99999, ErrorMessage = "Nro da Solicitação deve ter um máximo de 5 digitos.")]
        public int NroSolicitacao { get; set; }
    }

   
    /// <summary>
    /// Classe com os parâmetros da solicitação que vem do model OfiModel.cs. Essa classe serve para a pagina de cadastro/alteração de solicitação: OfiSolicitacao.
    /// </summary>
    public class OfiSolicitacaoModel : OfiSolicitacaoPadraoModel 
    {
        #region Campos de identificação do registro

        /// <summary>
        /// Número do orcamento
        /// </summary>
        [Range(0, 9999999999, ErrorMessage = "Nro do Orçamento deve ter um máximo de 10 digitos.")]
        public long? NroOrcamento { get; set; }

        #endregion

        /// <summary>
        /// Descrição/Nome da solicitação
        /// </summary>
        [MaxLength(400)]
        public string DesSolicitacao { get; set; }

        /// <summary>
        /// Situação
        /// </summary>   
        [Required]
        [Range(0, 9, ErrorMessage = "0 -> Atualizar OS  1 -> Aberto  2 -> Orçada  5 -> Comprometido  6 -> Andamento  7 -> Parado  8 -> Cancelado  9 -> Encerrado")]
        public int Situacao { get; set; }

        /// <summary>
        /// Tipo de servico na OS 
        /// </summary>   
        public char? TipoServicoOs { get; set; }

        /// <summary>
        /// Tipo do Serviço
        /// </summary>  
        [MaxLength(6)]
        public string TipoServico { get; set; }

        /// <summary>
        /// Código do problema 
        /// </summary>
        public int? Problema { get; set; }

        /// <summary>
        /// Data provável na solicitação  
        /// </summary>
        public DateTime? DtaProvavel { get; set; }

        /// <summary>
        /// Próximo número de item de tabela de peças que será criada
        /// </summary>   
        [Required]
        public int BrirazoPeca { get; set; }

        /// <summary>
        /// Próximo número de item de serviço que será criado 
        /// </summary>
        [Required]
        public int ProximoServico { get; set; }

        /// <summary>
        /// Solicitação do cliente atendida  
        /// </summary>
        public char? InformadaAtendimento { get; set; }

        /// <summary>
        /// Descrição do diagnóstico na solicitação
        /// </summary>
        [MaxLength(200)]
        public string DesDiagnostico { get; set; }

        /// <summary>
        /// Política de preço deste item no momento da inclusão  
        /// </summary>
        public int? PoliticaPrecoPeca { get; set; }

        /// <summary>
        /// Código da reclamação GWM 
        /// </summary>
        [MaxLength(2)]
        public string ReclamacaoGwm { get; set; }

        /// <summary>
        /// Código do modo de condução do caso GWM 
        /// </summary>
        [MaxLength(1)]
        public string CodCccReclamacao { get; set; }

        /// <summary>
        /// Codigo da categoria de serviço de oficina 
        /// </summary>
        public int? CategoriaServico { get; set; }

        /// <summary>
        /// Código da seção de oficina 
        /// </summary>
        public int? SecaoOficina { get; set; }

        /// <summary>
        /// Item de checklist selecionado na solicitação 
        /// </summary>
        public char? ItemChecklist { get; set; }

        /// <summary>
        /// Codigo do motivo do cancelamento O.S. 
        /// </summary>
        [Range(0, 3)]
        public int? MotivoCancelamento { get; set; }

        /// <summary>
        /// Contador do cupom fiscal  
        /// </summary>
        public int? ContadorCupomFiscal { get; set; }

        /// <summary>
        /// Número do cupom fiscal  
        /// </summary>
        public int? NumeroCoo { get; set; }

        /// <summary>
        /// Descrição de Quando ocorrem / Aspectos Positivos
        /// </summary>
        [MaxLength(200)]
        public string QuandoOcorrem { get; set; }

        /// <summary>
        /// Descrição do Onde Ocorrem / Aspecto Negativo
        /// </summary>
        [MaxLength(200)]
        public string OndeOcorrem { get; set; }

        /// <summary>
        /// Descrição com a periodidade e frequiencia 
        /// </summary>
        [MaxLength(200)]
        public string FreqOcorrem { get; set; }

        /// <summary>
        /// Referência do veiculo 
        /// </summary>
        [MaxLength(200)]
        public string HistVeiculo { get; set; }

        /// <summary>
        /// Tipo de solicitação montadora 
        /// </summary>
        public char? TipoSolicitacaoMontadora { get; set; }

        /// <summary>
        /// Assistência técnica 1 
        /// </summary>
        public int? AssistTecnica1 { get; set; }

        /// <summary>
        /// Assistência técnica 2
        /// </summary>
        public int? AssistTecnica2 { get; set; }

        /// <summary>
        /// Assistência técnica 3 
        /// </summary>
        public int? AssistTecnica3 { get; set; }

        /// <summary>
        /// Assistência técnica 4  
        /// </summary>
        public int? AssistTecnica4 { get; set; }

        /// <summary>
        /// Assistência técnica 5
        /// </summary>
        public int? AssistTecnica5 { get; set; }

        /// <summary>
        /// Item de estoque causador 1 
        /// </summary>
        public int? ItemEstoqueCausador1 { get; set; }

        /// <summary>
        /// Item de estoque causador 2 
        /// </summary>
        public int? ItemEstoqueCausador2 { get; set; }

        /// <summary>
        /// Item de estoque causador 3
        /// </summary>
        public int? ItemEstoqueCausador3 { get; set; }

        /// <summary>
        /// Item de estoque causador 4 
        /// </summary>
        public int? ItemEstoqueCausador4 { get; set; }

        /// <summary>
        /// Item de estoque causador 5 
        /// </summary>
        public int? ItemEstoqueCausador5 { get; set; }

        /// <summary>
        /// Código falha 
        /// </summary>
        public int? CodFalha { get; set; }

        /// <summary>
        /// Responsável pelo problema 
        /// </summary>
        public char? CausadorProblema { get; set; }

        /// <summary>
        /// Tipo do serviço na OS no registro anterior 
        /// </summary>
        public char? TipoServicoOsAnterior { get; set; }

        /// <summary>
        /// Atualizado no Elsa, evitar a inclusão  nova ao Elsa mesmo que alguns campo seja alterado!!! 
        /// </summary>
        public char? AtualizadoElsaIls { get; set; }

        /// <summary>
        /// Número do cupom fiscal DAV 
        /// </summary>
        public int? NumeroCooDav { get; set; }

        /// <summary>
        /// Solicitação imprime na OS 
        /// </summary>
        public char? ImprimuOs { get; set; }

        /// <summary>
        ///  Data de inclusão do registro na tabela 
        /// </summary>
        public DateTime? DtaInclusao { get; set; }

        /// <summary>
        /// Texto do cancelamento
        /// </summary>
        [MaxLength(200)]
        public string DesCancelamento { get; set; }

        /// <summary>
        /// Identificador da requisição no ServiceCloud 
        /// </summary>
        [Range(0, 999999)]
        public int? IdVwbCorServico { get; set; }

        /// <summary>
        /// Código de barras (NewBase)
        /// </summary>
        [MaxLength(15)]
        public string CodBarras { get; set; }

        /// <summary>
        /// Tempo de Service Measure padrão
        /// </summary>
        [MaxLength(6)]
        public string RennotiaServiceMeasure { get; set; }

        /// <summary>
        /// Descrição do Service Measure Padrão
        /// </summary>
        public string RennotiaServiceMeasureDes { get; set; }

        /// <summary>
        /// EDR
        /// </summary>
        [MaxLength(5)]
        public string RenaultEdr { get; set; }

        /// <summary>
        /// Tipo/Nome da Revisão
        /// </summary>
        public int? TipoRevisaoServico { get; set; }

        /// <summary>
        /// Campo que indica se a solicitação foi montada em cima de uma Garantia, Recall ou LANRERIA (AtendimentoNaFabrica)
        /// </summary>
        public char? GarRecallLanreria { get; set; }

        /// <summary>
        /// Campo que indica se o cliente confirmou a solicitação
        /// </summary>
        public char? ConfirmadoCliente { get; set; }

        /// <summary>
        /// Campo que indica se deve realizar pesquisa com o cliente
        /// </summary>
        public char? Pesquisar { get; set; }

        /// <summary>
        /// Campo que indica se a solicitação é de revisão expressa
        /// </summary>
        public char? RevisaoExpressa { get; set; }

        /// <summary>
        /// Campo que define se cliente está alertado por alguma rede Renault
        /// </summary>
        public char? ReclameClienteRenault { get; set; }

        /// <summary>
        /// Campo que determina se a solicitação pode ser levada em consideração no cálculo do NPS do cliente.
        /// </summary>
        public DateTime? DtaExclusao { get; set; }

        /// <summary>
        /// Campo que define se a solicitação foi montada em cima de uma solicitação padrão
        /// </summary>
        public char? SolicitacaoServPadrao { get; set; }

        /// <summary>
        /// Campo que define se a solicitação esta com status de reparo pendente.
        /// </summary>
        public char? StatusReparoPend { get; set; }

        /// <summary>
        /// Descrição da solicitação para fazer a observação do serviço na OS.
        /// </summary>
        [MaxLength(2000)]
        public string DesSolicitacaoDetalhada { get; set; }

        /// <summary>
        /// Campo que determina se a solicitação foi Utilizada ou Desativada.
        /// </summary>
        public char? Utilizado { get; set; }

        /// <summary>
        /// Campo que indica se a solicitação é agendada
        /// </summary>
        public char? SolicAgendado { get; set; }

        /// <summary>
        /// Campo que determina se tem algum barulho no veículo.
        /// </summary>
        public string TipoBarulho { get; set; }

        /// <summary>
        /// Recebe o tipo de piso
        /// </summary>
        public string TipoPiso { get; set; }

        /// <summary>
        /// Tipo de Campanha  
        /// </summary>
        public int? PsaFfTipo { get; set; }

        /// <summary>
        /// Política de Preço aplicada para a Solicitação
        /// </summary>
        public int? PoliticaPrecoServico { get; set; }

        /// <summary>
        /// Código do  Motivo de Retrabalho
        /// </summary>
        public int? MotivoRetrabalho { get; set; }

        /// <summary>
        /// Informa se a solicitação foi aprovada pela consultora. Campo usado apenas nos desenvolvimentos internos (não é para uso dos clientes).
        /// </summary>
        public char? SolicitacaoAprovada { get; set; }

        /// <summary>
        /// Indica se o item é caracterizado como um novo defeito
        /// </summary>
        public char? NovoDefeito { get; set; }

        /// <summary>
        /// Descrição do Novo Defeito
        /// </summary>
        public string DesNovoDefeito { get; set; }

        /// <summary>
        /// Código do mecânico
        /// </summary>
        public int? Mecanico { get; set; }

        /// <summary>
        /// Campo FordBlocoServTransf
        /// </summary>
        public char? FordBlocoServTransf { get; set; }

        /// <summary>
        /// Campo FordTipoServTransf
        /// </summary>
        public char? FordTipoServTransf { get; set; }

        /// <summary>
        /// Campo ServiceCodAgenda
        /// </summary>
        public string ServiceCodAgenda { get; set; }

        /// <summary>
        /// Campo PriceSTf
        /// </summary>
        public decimal? PriceStf { get; set; }

        /// <summary>
        /// Campo BloquearTipoSolicitacao
        /// </summary>
        public char? BloquearTipoSolicitacao { get; set; }

        /// <summary>
        /// Campo SituacaoNf
        /// </summary>
        public char? SituacaoNf { get; set; }

        /// <summary>
        /// Campo TipoServicoAoLanreria
        /// </summary>
        public char? TipoServicoAoLanreria { get; set; }
    }
    #region classes específicas para o controller especifico

    /// <summary>
    /// Classe com parâmetros referentes ao uso de dados do controlador VerificaDescricaoComboListaVW 
    /// </summary>
    public class VerificaDescricaoComboListaVWModel
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do número do contato
        /// </summary>
        [Required]
        public long Contato { get; set; }

        /// <summary>
        /// Número do SRV
        /// </summary>   
        [Required]
        public int NroSolicitacao { get; set; }

        /// <summary>
        /// Descrição/Nome da solicitação
        /// </summary>
        [MaxLength(200)]
        public string DesSolicitacao { get; set; }

        /// <summary>
        /// Situação
        /// </summary>   
        [Required]
        public int Situacao { get; set; }

        /// <summary>
        /// Tipo do Serviço
        /// </summary>  
        [MaxLength(3)]
        public string TipoServico { get; set; }
    }
    /// <summary>
    /// Response wrapper. The list is not initialised here, so it is null until it is assigned.
    /// </summary>
    public class VerificaDescricaoComboListaVWMobileModel
    {
        /// <summary>
        /// Retorno de dados do tipo serviço e a descrição da solicitação
        /// </summary>
        public List<DescricaoCodigoSolicitacaoModel> ListSolicitacao {get;set;}
    }
    /// <summary>
    /// Pairs a request description with its service-type code, as used in the combo list.
    /// </summary>
    public class DescricaoCodigoSolicitacaoModel
    {
        /// <summary>
        /// Nome do Serviço da tabela ofi_servicos(des_servico)
        /// </summary>
        public string DescricaoSolicitacao { get; set; }

        /// <summary>
        /// Tipo de serviço selecionado referente a descrição do serviço
        /// </summary>
        public string CodigoTipoServico { get; set; }
    }
    /// <summary>
    /// Only these fields are validated. NroSolicitacao and Mecanico carry no range checks, unlike
    /// OfiSolicitacaoPadraoModel.
    /// </summary>
    public class SolicitacaoAutoShopModel
    {
        /// <summary>
        /// Required with no Range, so any int value is accepted.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Required with no Range, so any int value is accepted.
        /// </summary>
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Required with no Range, so any long value is accepted.
        /// </summary>
        [Required]
        public long Contato { get; set; }
        /// <summary>
        /// No attributes, so a missing value binds as 0.
        /// </summary>
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// A 200-character limit, tighter than the 400 allowed in OfiSolicitacaoModel.
        /// </summary>
        [MaxLength(200)]
        public string DesSolicitacao { get; set; }
        /// <summary>
        /// Null when no mechanic is given.
        /// </summary>
        public int? Mecanico { get; set; }
        /// <summary>
        /// A single character. Null when not given.
        /// </summary>
        public char? TipoServicoOs { get; set; }
    }

    #region parametros para o controller SelRegistro
    /// <summary>
    /// classe com os parametros referente ao controle SelRegistro
    /// </summary>
    public class OfiSolicitacaoSelRegistro : MelveLin.Utils.CNPComponentes.BuscaSelRegistro
    {
        /// <summary>
        /// Codigo da empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Codigo da revenda
        /// </summary>
        public int Revenda { get; set; }
    }
    /// <summary>
    /// Each SQLPaginacaoFiltro attribute names the column its property filters on in the
    /// SELREGISTRO search. If a property is renamed, its attribute string must still match the
    /// column. A null property value means no filter is given for that column.
    /// </summary>
    public class OfiSolicitacaoSelRegistroFiltroModel
    {
        /// <summary>
        /// Campo Mecanico da tabela OFI_MECANICO, para informação do filtro SELREGISTRO.
        /// </summary>
        [SQLPaginacaoFiltro("MECANICO")]
        public int? Mecanico { get; set; }

        /// <summary>
        /// Campo Nome da tabela OFI_MECANICO, para informação do filtro SELREGISTRO.
        /// </summary>
        [SQLPaginacaoFiltro("NOME")]
        public string Nome { get; set; }
    }

    #endregion parametros para o controller SelRegistro

    #region parametros para o controller OfiSolicitacao

    /// <summary>
    ///  Classe com os parametros referente ao retorno do controller OfiSolicitacao
    /// </summary>
    public class OfiSolicitacaoResultModel: OfiSolicitacaoModel
    {
        /// <summary>
        /// Campo criado para retornar ao JOIN .DES_MECANICO
        /// </summary>
        public string DesMecanico { get; set; }
        /// <summary>
        /// Kept as a string, unlike the numeric NroOs fields in the request models.
        /// </summary>
        public string NroOS { get; set; }
        /// <summary>
        /// Text form of the numeric Situacao inherited from OfiSolicitacaoModel.
        /// </summary>
        public string DesSituacao { get; set; }
    }

    /// <summary>
    /// Wraps one grid row together with the colours and font style shown in the service-type
    /// column.
    /// </summary>
    public class OfiSolicitacaoComCoresResultModel
    {
        /// <summary>
        /// Dados da solicitação do grid.
        /// </summary>
        public OfiSolicitacaoResultModel DadosGrid { get; set; }

        /// <summary>
        /// Dados referente a solicitaçãoi com cor na coluna tipo do serviço.
        /// </summary>
        public string BrushColor { get; set; }

        /// <summary>
        /// Dados referente a solicitaçãoi com cor na coluna tipo do serviço.
        /// </summary>
        public string FontColor { get; set; }

        /// <summary>
        /// Dados referente a solicitaçãoi com cor na coluna tipo do serviço.
        /// </summary>
        public string FontStyle { get; set; }
    }

    /// <summary>
    ///  Classe com os parametros referente a solicitação escolhida.
    /// </summary>
    public class OfiSolicitacaoRequestModel
    {
        /// <summary>
        ///  Indetifica o código do empresa.
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        ///  Indetifica o código do revenda.
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        ///  Indetifica o código do usuário.
        /// </summary>
        public int Usuario { get; set; }

        /// <summary>
        ///  Indetifica o código do contato.
        /// </summary>
        public long Contato { get; set; }

        /// <summary>
        ///  Indetifica o código do solicitação.
        /// </summary>
        public int? NroSolicitacao { get; set; }

        /// <summary>
        ///  Indetifica o código do nro do lançamento da solicitação.
        /// </summary>
        public int? NroLancamento { get; set; }

        /// <summary>
        ///  Indetifica o código da OS em que a solicitação pertence.
        /// </summary>
        public int? NroOs { get; set; }
        /// <summary>
        ///  Indetifica o codigoo do mecanico
        /// </summary>
        public int? Mecanico { get; set; }
    }
    /// <summary>
    /// Classe modelo para recebimento de dados da requisição
    /// </summary>
    public class OfiSolicitacaoOsComItemModel : OfiSolicitacaoModel
    {
        /// <summary>
        /// Relação de dados da tabela ofi_pecas_OS
        /// </summary>
        public List<OfiPecaOSModel> Pecas { get; set; }
        /// <summary>
        /// Relação de dados da tabela ofi_servicos_OS
        /// </summary>
        public List<OfiServicoOSModel> Servicos { get; set; }

    }

    /// <summary>
    /// Classe modelo para recebimento de dados da requisição
    /// </summary>
    public class OfiSolicitacaoComItemModel : OfiSolicitacaoModel
    {

        /// <summary>
        /// Relação de dados da tabela ofi_pecas_solicitadas
        /// </summary>
        public List<OfiPecaSolicitadaModel> Pecas { get; set; }

        /// <summary>
        /// Relação de dados da tabela ofi_servicos_solicitados
        /// </summary>
        public List<OfiServicoSolicitadoModel> Servicos { get; set; }
    }

    #endregion Fim do filtro OfiSolicitacaoController


    #region parametros para a tela OfiMotivoRetrabalho

    /// <summary>
    /// Empresa and Revenda carry no range checks here. Selecionados is free text, and its format is
    /// not defined in this file.
    /// </summary>
    public class SelRegistroMotivoRetrabalhoRequest
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Código para selecionar os dados  da tela OfiSelRegistroMotivoRetrabalho
        /// </summary>
        public string Selecionados { get; set; }
    }



    #endregion fim parametros para a tela OfiMotivoRetrabalho

    #region parametros para Cancela Solicitacao

    /// <summary> 
    /// Classe que apresenta os parâmetros básicos para a página e avaliações necessárias no cancelamento de solicitação.
    /// </summary>
    public class OfiSolicitacaoCancelamentoModel: OfiSolicitacaoPadraoModel
    {
        /// <summary>
        /// Código do usuário.
        /// </summary>
        [Required]
        public int Usuario { get; set; }

        /// <summary>
        /// Código do MotivoCancelamento.
        /// </summary>
        public int? Motivo { get; set; }

        /// <summary>
        /// Data prevista para o próximo novo contato informada na tela oci973prospectoContatoperdido.
        /// </summary>
        public DateTime? DataPrevisaoNovoContato { get; set; }

        /// <summary>
        /// Informa o numero para ser enviado de tempos em tempos Dias / Semanas / Meses.
        /// </summary>
        public int? PeriodoEnvioProspeccao { get; set; }

        /// <summary>
        /// Informa o tipo do período a ser enviado de tempos em tempos.
        /// </summary>
        [Range(1, 3, ErrorMessage = "Enviar (1) para Dias ou (2) para Semanas ou (3) para Meses.")]
        public int? TipoPeriodoEnvioProspeccao { get; set; }

        /// <summary>
        /// Pergunta se deve confirmar a exclusão (da Justificativa) - usado no Auto-shop.
        /// </summary>
        public string PerguntaConfirmaExclusao { get; set; }

        /// <summary>
        /// Pergunta da Confirmação de Exclusao se deseja apagar os VW.
        /// </summary>
        public string PerguntaConfirmaExclusaoVw { get; set; }
    }


    /// <summary>
    /// Classe que apresenta os parâmetros para cancelar uma solicitação com requisição
    /// </summary>
    public class OfiSolicitacaoCancelamentoRequisicao : OfiSolicitacaoCancelamentoModel
    {
        /// <summary>
        /// Código da O.S. que contém a solicitação a ser cancelada.
        /// </summary>
        [Required]
        public int NroOs { get; set; }
        /// <summary>
        /// Pergunta se deve confirmar o cancelamento da solicitação
        /// </summary>
        public string PerguntaConfirmaSolicitacaoOs { get; set; }
    }


    /// <summary>
    /// Result of a cancellation request. The message text and the flag for opening the reasons tab
    /// are independent of each other.
    /// </summary>
    public class RetornoCancelamentoRequisicao
    {
        /// <summary>
        /// Recebe os dados do cancelamento.
        /// </summary>
        public string Mensagem { get; set; }

        /// <summary>
        /// Parâmetro usado para determinar se abre ou não a aba de motivos.
        /// </summary>
        public bool AbreAbaMotivos { get; set; }
    }

    #endregion fim parametros para Cancela Solicitacao

    #region parametros para Informaao Adicional

    /// <summary>
    /// Classe que apresenta os parâmetros da página de Informações Adicionais
    /// </summary>
    public class OfiSolicitacaoInformacoesAdicionaisModel: OfiSolicitacaoPadraoModel
    {
        /// <summary>
        /// Descrição de Quando ocorrem / Aspectos Positivos
        /// </summary>
        [MaxLength(400)]
        public string QuandoOcorrem { get; set; }

        /// <summary>
        /// Descrição do Onde Ocorrem / Aspecto Negativo
        /// </summary>
        [MaxLength(400)]
        public string OndeOcorrem { get; set; }

        /// <summary>
        /// Descrição com a periodidade e frequiencia 
        /// </summary>
        [MaxLength(400)]
        public string FreqOcorrem { get; set; }

        /// <summary>
        /// Referência do veiculo 
        /// </summary>
        [MaxLength(400)]
        public string HistVeiculo { get; set; }

        /// <summary>
        /// String que identifica o tipo de barulho
        /// </summary>
        [MaxLength(400)]
        public string TipoBarulho { get; set; }
        /// <summary>
        /// String que identifica o tipo de piso
        /// </summary>
        [MaxLength(400)]
        public string TipoPiso { get; set; }

    }
    #endregion fim parametros para Informaao Adicional

    #region parametros para Informaao Observacoes

    /// <summary>
    /// Classe que apresenta os parâmetros da página de Observações da Solicitação
    /// </summary>
    public class OfiSolicitacaoObservacaoModel : OfiSolicitacaoPadraoModel
    {
        /// <summary>
        /// Descrição de solicitação.
        /// </summary>
        [MaxLength(400)]
        public string Descricao { get; set; }

    }
    #endregion fim parametros para Informaao Adicional

    #region parametros para Informaçao Detalhada

    /// <summary>
    /// Classe que apresenta os parâmetros da página de Informações Detalhada da Solicitação
    /// </summary>
    public class OfiSolicitacaoDetalhadaModel : OfiSolicitacaoPadraoModel
    {
        /// <summary>
        /// Recebe o código do Usuário logado.
        /// </summary>
        public int Usuario { get; set; }

        /// <summary>
        /// Descrição detalhada da solicitação
        /// </summary>
        [MaxLength(4000)]
        public string DescricaoDetalhada { get; set; }

    }
    #endregion fim parametros para Informaçao Detalhada

    #region parametros para Informaçao Secao

    /// <summary>
    /// Classe que apresenta os parâmetros da página de Informações Detalhada da Seção
    /// </summary>
    public class OfiSolicitacaoSecaoModel : OfiSolicitacaoPadraoModel
    {
        /// <summary>
        /// Código da Seção de Oficina
        /// </summary>
        public int Secao { get; set; }
    }
    #endregion fim parametros para Informaçao Detalhada

    #region parametros para Informaçao TipoServico

    /// <summary>
    /// Classe que apresenta os parâmetros para alteração do Tipo de Serviço da Solicitação
    /// </summary>
    public class OfiSolicitacaoTipoServicoModel : OfiSolicitacaoPadraoModel
    {
        /// <summary>
        /// Tipo de Serviço 
        /// </summary>
        public string TipoServico { get; set; }

        /// <summary>
        /// Código do Usuário
        /// </summary>
        public int Usuario { get; set; }

        /// <summary>
        /// Verifica se a troca deve ser confirmada
        /// </summary>
        public string ConfirmaAlteracao { get; set; }
    }
    #endregion fim parametros para Informaçao TipoServico

    #region parametros para Informaçao TipoServico Existente model

    /// <summary>
    /// Classe que apresenta os tipos de serviço existentes
    /// </summary>
    public class OfiSolicitacaoTipoServicoExistenteModel
    {
        /// <summary>
        /// Variável que verifica se possui serviço de externo
        /// </summary>
        public bool PossuiServicoExterno { get; set; }
        /// <summary>
        /// Variável que verifica se possui serviço de revisão
        /// </summary>
        public bool PossuiServicoRevisao { get; set; }
        /// <summary>
        /// Variável que verifica se possui serviço de garantia
        /// </summary>
        public bool PossuiServicoGarantia { get; set; }
        /// <summary>
        /// Variável que verifica se possui serviço de interno
        /// </summary>
        public bool PossuiServicoInterno { get; set; }
    }
    #endregion parametros para Informaçao TipoServico Existente model

    #region parametros para Informaçao PoliticaPreco

    /// <summary>
    /// Classe que apresenta os parâmetros para alteração da Política de Preço da Solicitação
    /// </summary>
    public class OfiSolicitacaoPoliticaPrecoModel : OfiSolicitacaoPadraoModel
    {
        /// <summary>
        /// Código da política de preço
        /// </summary>
        public int NovaPoliticaPreco { get; set; }

        /// <summary>
        /// Código do Usuário
        /// </summary>
        public int? Usuario { get; set; }

        /// <summary>
        /// Verifica se a troca deve ser confirmada
        /// </summary>
        public string ConfirmaAlteracao { get; set; }

        /// <summary>
        /// Descrição da Política de Preço
        /// </summary>
        public string DescNovaPoliticaPreco { get; set; }
    }
    #endregion fim parametros para Informaçao PoliticaPreco


    #endregion parametros para o controller OfiSolicitacao

    #region classes para retorno requisição

    #region RetornaItensRejeitadosController - GeraVendasItensRejeitados

    /// <summary>
    /// Inherits the Empresa, Revenda, Contato and NroSolicitacao range rules from
    /// OfiSolicitacaoPadraoModel.
    /// </summary>
    public class OfiSolicitacaoItensRejeitadosModel : OfiSolicitacaoPadraoModel
    {

        /// <summary>
        /// No validation attribute, so a missing value binds as 0.
        /// </summary>
        public int Usuario { get; set; }

        /// <summary>
        /// Not marked Required, so the list can arrive as null as well as empty.
        /// </summary>
        public List<ItensRejeitadosModel> ItensRejeitados { get; set; }


    }

    /// <summary>
    /// Identifies one rejected item by budget, request and entry number. The kind of item is given
    /// in Tipo.
    /// </summary>
    public class ItensRejeitadosModel
    {
        public string Tipo { get; set; }

        /// <summary>
        /// A long, matching the 10-digit NroOrcamento of OfiSolicitacaoModel.
        /// </summary>
        public long NroOrcamento { get; set; }

        public int NroSolicitacao { get; set; }

        public int NroLancamento { get; set; }
    }

    #endregion RetornaItensRejeitadosController - GeraVendasItensRejeitados

    #region ValidacoesVwController

    /// <summary>
    /// DataAtual is not nullable and always holds a value. DataProvavel may be null when the item
    /// has no expected date.
    /// </summary>
    public class ValidacoesVwCancelaSolicitacaoRequisicaoResponse
    {
        /// <summary>
        /// Recebe o parâmetro se a solicitação em questão é originada de um alerta ou campanha.
        /// </summary>
        public bool ContatoOriginadoAlertaOuCampanha { get; set; }

        /// <summary>
        /// Recebe a data provável do item selecionado
        /// </summary>
        public DateTime? DataProvavel { get; set; }

        /// <summary>
        /// Recebe a data atual
        /// </summary>
        public DateTime DataAtual { get; set; }
    }

    #endregion ValidacoesVwController

    #region OfiSolicitacaoCancelaController

    /// <summary>
    /// Key fields plus the situation, with no validation attributes. Unlike
    /// OfiSolicitacaoPadraoModel, values of 0 are accepted.
    /// </summary>
    public class OfiSolicitacaoDadosSimplesModel
    {
        /// <summary>
        /// No range check, so 0 is accepted.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// The same int situation code used by OfiSolicitacaoModel.Situacao.
        /// </summary>
        public int Situacao { get; set; }
    }
    /// <summary>
    /// Carries no validation attributes. The MaxLength(200) on DesCancelamento in
    /// OfiSolicitacaoModel is not applied here.
    /// </summary>
    public class OfiSolicitacaoCancelaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// Null when no cancellation reason is sent. OfiSolicitacaoModel limits the same field to
        /// the range 0 to 3.
        /// </summary>
        public int? MotivoCancelamento { get; set; }
        /// <summary>
        /// No length limit is applied in this class.
        /// </summary>
        public string DesCancelamento { get; set; }

    }

    /// <summary>
    /// Each client code may be null independently. The parts and services sides are kept separate,
    /// both for issuing the invoice and for billing.
    /// </summary>
    public class ClienteFaturamentoSCAModel
    {
        public int? ClienteEmissaoNFPecas { get; set; }
        public int? ClienteFaturamentoPecas { get; set; }
        public int? ClienteEmissaoNFServicos { get; set; }
        public int? ClienteFaturamentoServicos { get; set; }
    }

    #endregion OfiSolicitacaoCancelaController


    ////////////////////////////////////
    /// OUTRAS MODELS NECESSARIAS ///
    /// ////////////////////////////////

    /// <summary>
    /// Modelo para a entidade de controle de reclamações
    /// </summary>
    public class ControleServicoOapReclamacao
    {
        /// <summary>
        /// Número da solicitação
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// Descrição do diagnostico da solicitação
        /// </summary>
        [MaxLength(400)]
        [Column("DES_SOLICITACAO")]
        public string? DesDiagnostico { get; set; }

        /// <summary>
        /// Código do tipo do serviço
        /// </summary>
        [MaxLength(6)]
        [Column("TIPO_SERVICO")]
        public string? CodTipoServico { get; set; }

        /// <summary>
        /// Maps the one-letter TIPO_SERVICO_OS column, while the TIPO_SERVICO code is held in
        /// CodTipoServico. In this class only, the property named TipoServico is the char, so the
        /// names run the other way from OfiSolicitacaoModel.
        /// </summary>
        [Column("TIPO_SERVICO_OS")]
        public char? TipoServico { get; set; }

        /// <summary>
        /// Tempo padrão
        /// </summary>
        [Required]
        [Column("QUANTIDADE")]
        public double TempoPadrao { get; set; }

        /// <summary>
        /// Descrição da peça, tem uma busca dela exclusiva que traz apenas o NroSolicitação, TipoServico e  o desDiag.. essa busca graba aqui como DesDiagnostico2
        /// </summary>
        [MaxLength(400)]
        [Column("DES_DIAGNOSTICO")]
        public string? DesDiagnostico2 { get; set; }
    }

    #endregion RetornaItensRejeitadosController - GeraVendasItensRejeitados

    #region GravarItensRejeitadosController
    // modelo que recebe os dados para gravar nos itens rejeitados
    public class GravarItensRejeitadosRequest
    {
        /// <summary>
        /// Only Tipo is required. Peca and Servico carry no validation attributes, so either one
        /// may arrive as null.
        /// </summary>
        [Required]
        public string Tipo { get; set; }

        /// <summary>
        /// Payload for a rejected part, reusing the item-removal request type.
        /// </summary>
        public ExcluirItemOrcamentoRequest Peca { get; set; }

        /// <summary>
        /// Payload for a rejected service, reusing the attendance service item type.
        /// </summary>
        public ManutencaoAtendimentoServicosItem Servico { get; set; }
    }

    /// <summary>
    /// Modelo para o tipo de serviço na solicitação
    /// </summary>
    public class TipoServicoSolicitacaoModel
    {
        /// <summary>
        /// The int situation code, as in OfiSolicitacaoModel.
        /// </summary>
        public int Situacao { get; set; }
        /// <summary>
        /// The one-letter service type. The full code is held in TipoServico.
        /// </summary>
        public char? TipoServicoOs { get; set; }
        public string? TipoServico { get; set; }
        public string? DesSolicitacao { get; set; }
    }

    #endregion GravarItensRejeitadosController

    #region model para apoio sca

    public class RetornaInformacaoServicoOSModel
    {

        /// <summary>
        /// Null when not given.
        /// </summary>
        public char? ReterInss { get; set; }
        public string? TipoServicoOs { get; set; }

        /// <summary>
        /// NroLancamentoSol is a long, while NroLancamento below is an int. Keep each type when
        /// copying values between them.
        /// </summary>
        public long NroLancamentoSol { get; set; }
        public long Contato { get; set; }

        public int NroSolicitacao { get; set; }

        /// <summary>
        /// ValDesconto holds an amount and PerDesconto holds a percentage. Both may be null, and
        /// nothing here says which one wins when both are set.
        /// </summary>
        public decimal? ValDesconto { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValServico { get; set; }
        public string? Descricao { get; set; }
        public string? ObsMecanico { get; set; }
        public decimal? PerDesconto { get; set; }
        public int? Mecanico { get; set; }
        public int NroLancamento { get; set; }
        public int? Kit { get; set; }
        public DateTime? DtaInicioServico { get; set; }
        /// <summary>
        /// Here Situacao is a char, while the request models use an int situation code. Values
        /// cannot be copied straight from one to the other.
        /// </summary>
        public char Situacao { get; set; }
        public int? CodigoTributacao { get; set; }
        public string? Observacao { get; set; }
        public int? TipoRequisicao { get; set; }
        public char? Corretivo { get; set; }
        public string? TipoServico { get; set; }
    }

    #endregion fim model para apoio sca

    #region GravarSolicitacao    

    #region modelo
    /// <summary>
    /// Modelo que grava as informações para o salvamento no botão Ok da Solicitacao
    /// </summary>
    public class GravaSolicitacaoModel
    {
        /// <summary>
        /// None of these fields carry validation attributes. Checks apply only inside the nested
        /// OfiSolicitacaoModel.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public long Contato { get; set; }
        /// <summary>
        /// Not nullable, so a missing value binds as 0.
        /// </summary>
        public int Cliente { get; set; }
        /// <summary>
        /// Not nullable, so a missing value binds as 0.
        /// </summary>
        public int NroOs { get; set; }
        public int? Vendedor { get; set; }
        public string? Modelo { get; set; }
        public string? Chassi { get; set; }
        public int? TipoRevisaoServico { get; set; }

        /// <summary>
        /// Campo reclamação GWM do retorno de GwmPegaInformacoesDadosLancamentoLink (HIDDEN) do controller OfiReclamacaoGWM.
        /// </summary>
        public string? ReclamacaoGWM { get; set; }
        public int? LocalServico { get; set; }
        public string? TipoSolXentry { get; set; }
        /// <summary>
        /// Defaults to false when it is missing from the request.
        /// </summary>
        public bool CheckboxRevisaoExpressa { get; set; }
        public int? ComboBoxSolicitacaoLANRERIA { get; set; }
        /// <summary>
        /// Defaults to false when it is missing from the request.
        /// </summary>
        public bool MontaOrcamento { get; set; }
        public int? ComboBoxOrcamentoVinculado { get; set; }
        public string? IdProcessoVw { get; set; }
        /// <summary>
        /// Free text carrying the yes/no approval answer, and null when no answer was given.
        /// </summary>
        public string? PerguntaSimNaoAprovacao { get; set; }
        /// <summary>
        /// Dados para finalizar os serviços do guincho, sabendo que se houver serviço do guincho ele irá para finalizado.
        /// Se nao tiver a origem do serviço fica como nulo e irá para aberto.
        /// </summary>
        public int CodigoOrigem { get; set; }

        /// <summary>
        /// Nested request data. ASP.NET Core model validation walks into this object, so its Range
        /// and MaxLength rules apply when the outer model is validated. One example is
        /// IdVwbCorServico, which must be between 0 and 999999.
        /// </summary>
        public OfiSolicitacaoModel OfiSolicitacaoModel { get; set; }
        /// <summary>
        /// Declared apart from the field of the same name inside OfiSolicitacaoModel. This copy has
        /// no range check, and the code shown does not say which of the two is read.
        /// </summary>
        public int? IdVwbCorServico { get; set; }

    }
    #endregion modelo
        #endregion GravarSolicitacao

    #region OfiSolicitacaoCdtSelRegistro
        
    /// <summary>
    /// Inherits Empresa and Revenda, plus the search fields of BuscaSelRegistro, and adds the
    /// contact and service-type filters. TipoServico may be null.
    /// </summary>
    public class OfiSolicitacaoCdtSelRegistro : OfiSolicitacaoSelRegistro
    {
        public long Contato { get; set; }
        public string? TipoServico { get; set; }
    }
    #endregion fim OfiSolicitacaoCdtSelRegistro

    #region Controller ListaOfiSolicitacao

    /// <summary>
    /// TipoServico is declared nullable, but Required still rejects null or empty input. MaxLength
    /// caps it at 6 characters, the same limit as OfiSolicitacaoModel.TipoServico.
    /// </summary>
    public class ListaOfiSolicitacao
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda deve ter um máximo de 2 digitos e ser maior que 0.")]
        public int Revenda { get; set; }

        /// <summary>
        /// Código do número da OS
        /// </summary>
        [Required]
        public int NroOs { get; set; }

        /// <summary>
        /// Tipo do Serviço
        /// </summary>  
        [Required] 
        [MaxLength(6)]
        public string? TipoServico { get; set; }
    }

    #endregion Controller ListaOfiSolicitacao

    #region Model Ofi.Retorna250Vw
    /// <summary>
    /// Modelo dos dados da solicitação com base na VW
    /// </summary>
    public class Retorna250Vw
    {
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Código do contato
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        /// <summary>
        /// Número da solicitação
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// Código do tipo de serviço
        /// </summary>
        [MaxLength(6)]
        public string? TipoServico { get; set; }
        /// <summary>
        /// Código da categoria do serviço
        /// </summary>
        public int? CategoriaServico { get; set; }
        /// <summary>
        /// codigo do problema da solicitação
        /// </summary>
        public int? Problema { get; set; }
        /// <summary>
        /// Identificador VW da solicitação
        /// </summary>
        public int? IdVwbCorServico { get; set; }
        /// <summary>
        /// Descrição de se foi concluido o serviço
        /// </summary>
        public char? InformadaAtendimento { get; set; }       
        /// <summary>
        /// Tipo de serviço somente com uma letra
        /// </summary>
        public char? TipoServicoOs { get; set; }
        /// <summary>
        /// Descrição da solicitação
        /// </summary>
        [MaxLength(400)]
        public string? DesSolicitacao { get; set; }
        /// <summary>
        /// Dados informados sobre a seção
        /// </summary>
        public int? SecaoOficina { get; set; }
        /// <summary>
        /// Código da reclamação sobre o gwm
        /// </summary>
        [MaxLength(4)]
        public string? ReclamacaoGwm { get; set; }
        /// <summary>
        /// código do modo de condução do caso gwm
        /// </summary>
        [MaxLength(3)]
        public string? CodCccReclamacao { get; set; }
        /// <summary>
        /// Politica de preço da peça
        /// </summary>
        public int? PoliticaPrecoPeca { get; set; }
        /// <summary>
        /// Dados do Rennotia
        /// </summary>
        [MaxLength(12)]
        public string? RennotiaServiceMeasue { get; set; }
    }

    /// <summary>
    /// Modelo dos dados da solicitação com base na VW
    /// </summary>
    public class InsereSolicitacaoVw : Retorna250Vw
    {
        /// <summary>
        /// These fields are added to the inherited Retorna250Vw fields and have no range checks of
        /// their own. Situacao is an int here, as in OfiSolicitacaoModel, where the 0 to 9
        /// situation codes are listed.
        /// </summary>
        public int Situacao { get; set; }
        public int BrirazoPeca { get; set; }
        public int ProximoServico { get; set; }
        public DateTime DtaInclusao { get; set; }
    }

    /// <summary>
    /// The Range checks here accept 0 for Empresa and Revenda, while OfiSolicitacaoPadraoModel
    /// requires at least 1. A record that passes here can still fail validation as a padrão model.
    /// NroLancamento shares the 5-digit limit of NroSolicitacao.
    /// </summary>
    public class InserePecaVw
    {
        /// <summary>
        /// Código da peça na public
        /// </summary>
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        /// <summary>
        /// Código da peça na estoque
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
        /// <summary>
        /// Quantidade da peça
        /// </summary>
        public double? Quantidade { get; set; }
        /// <summary>
        /// Valor unitário da peça
        /// </summary>
        public double? ValUnitario { get; set; }
        /// <summary>
        /// Código da empresa
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /// <summary>
        /// Código da revenda
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Código do contato
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        /// <summary>
        /// Número da solicitação
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroSolicitacao { get; set; }
        /// <summary>
        /// Número do lançamento na solicitação
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NroLancamento { get; set; }
    }

    #endregion fim Model OfiSolicitacaoVW
}
