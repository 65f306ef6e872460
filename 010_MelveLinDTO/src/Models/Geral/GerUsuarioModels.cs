/*
 * Plain data carriers for requests and results about users, passwords, seller selection, service
 * origins, stock, quotes and monitoring; most members are auto-properties with no behavior. The
 * logic sits in a few computed getters. These split space-separated transaction codes into arrays,
 * map an origin code to a fixed label, add net and discount into a gross value, and derive SMS
 * eligibility from flag characters and phone fields. Validation attributes (Required, Range,
 * MaxLength, RegularExpression) limit inputs whenever a DataAnnotations validator runs. Json.NET
 * attributes decide which members appear in JSON and under what names.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Relatorios;

namespace MelveLin.DTO.Models.Geral
{
    public class GerUsuarioSelRegistroModel
    {
        public string Selecionados { get; set; }
    }

    public class TipoTransacaoUsuarioModel
    {
        /// <summary>
        /// JsonIgnore keeps this raw string out of serialized output, so clients see only the split
        /// array. JSON input cannot set it either, so it must be filled in code.
        /// </summary>
        [JsonIgnore]
        public string TipoTransacaoUsuarioBD { get; set; }
        /// <summary>
        /// Only a getter, so it is rebuilt from the raw string on every read. Json.NET writes it
        /// out but never reads it back.
        /// </summary>
        public string[] TipoTransacaoUsuario
        {
            get
            {
                // Splits at each single space: "A B" gives ["A","B"], while "A  B" gives
                // ["A","","B"] because the double space yields an empty entry. An empty string
                // gives [""], and null gives null because of the ?. operator.
                return TipoTransacaoUsuarioBD?.Split(" ");
            }
        }

        [JsonIgnore]
        public string TipoTransacaoGrupoBD { get; set; }
        public string[] TipoTransacaoGrupo
        {
            get
            {
                // Same split rules as TipoTransacaoUsuario, applied to the group's codes; a new
                // array is built on each read.
                return TipoTransacaoGrupoBD?.Split(" ");
            }
        }
    }

    public class AlteraSenhaUsuarioRequest
    {
        public int Usuario { get; set; }
        public string SenhaAtual { get; set; }
        public string SenhaNova { get; set; }
        public string ConfirmacaoSenhaNova { get; set; }
    }

    public class TrocaSenhaModel
    {
        public int Usuario { get; set; }
        public int ForcaSenha { get; set; }
        public int NroSenhas { get; set; }
        public char? UsaControleSenhas { get; set; }
        public string SenhaAtual { get; set; }
        public string SenhaNova { get; set; }
    }

    public class PreparaSenhaModel
    {
        public int? CriterioSegurancaSenha { get; set; }
        public char? UsaControleSenhas { get; set; }
        public int? NroSenhasUtilizadas { get; set; }
        public int? LimiteSenhasDigitadas { get; set; }
    }

    public class BuscaEmpresaRevendaUsuarioModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeFantasia { get; set; }
    }

    public class ValidaToken
    {
        public string Token { get; set; }
    }

    public class UsuarioStatusModel
    {
        public int Usuario { get; set; }
        public string Status { get; set; }
    }

    public class UsuariosParaAprovacaoRequest
    {
        public int Usuario { get; set; }
        public int Funcao { get; set; }
        public bool SomenteLogados { get; set; }
    }

    public class UsuariosParaAprovacaoFiltro
    {
        /// <summary>
        /// SQLPaginacaoFiltro ties each filter field to a column expression, u.usuario here and
        /// u.nome below. Usuario is nullable, so a request can leave it unset.
        /// </summary>
        [SQLPaginacaoFiltro("u.usuario")]
        public int? Usuario { get; set; }

        [SQLPaginacaoFiltro("u.nome")]
        public string Nome { get; set; }
    }

    public class UsuariosParaAprovacaoModel
    {
        public int Usuario { get; set; }
        public string Nome { get; set; }
        public string Ip { get; set; }
        public int SessoesAtivas { get; set; }

    }

    public class ObterUsuarioFiltroInicial
    {
        public long Id { get; set; }

        public string Nome { get; set; }

        public string Status { get; set; }

        public DataPeriodoInicioFimModel DataCorrente { get; set; }

    }
    public class SelRegistroUsuariosAtivosModel : BuscaSelRegistro
    {

        public bool MultiplaEscolha { get; set; }
        public int Empresa { get; set; }

    }
    public class SelRegistroVendedoresSemRamalRequest : BuscaSelRegistro
    {

        public bool MultiplaEscolha { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }

    }
    public class SelRegistroUsuarioVendedorModel : SelRegistroPreReservaVendedorRequest
    {
        public string Departamento { get; set; }
    }
    public class SelRegistroVendedorRegistroVisitaModel : BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }

        public string EmpresaRevenda { get; set; }

    }
    public class SelRegistroUsuarioAprovadorRequest : BuscaSelRegistro
    {
        public int? UsuarioSolicitante { get; set; }
    }

    public class GerUsuarioBuscaVendedorModel
    {
        public int Usuario { get; set; }
        public string Nome { get; set; }
    }

    public class GerUsuarioSelRegistroBuscaVendedorModel : BuscaSelRegistro
    {
        /// <summary>
        /// Range bounds are inclusive: 0 through 999999 passes, and 1000000 fails with the
        /// six-digit message. Revenda below allows 0 through 99.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        public string EmpresaRevenda { get; set; }
        public bool MultiplaEscolha { get; set; }
        public bool SelecionarEmpresaRevendaPadrao { get; set; }
    }

    public class GerUsuarioSelRegistroVendedorDepartamentoIdentificacaoModel : BuscaSelRegistro
    {
        /// <summary>
        /// Same inclusive bounds as GerUsuarioSelRegistroBuscaVendedorModel: at most six digits for
        /// Empresa and two for Revenda.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public bool MultiplaEscolha { get; set; }
        /// <summary>
        /// Nullable, so a request can leave these filters unset, which stays distinct from an
        /// explicit false.
        /// </summary>
        public bool? SomenteUsuarioAtivo { get; set; }
        public bool? SomenteVendedorAtivo { get; set; }
        public bool IncluirOpcaoTodos { get; set; }
    }

    public class LinksExternos
    {
        public string Descricao { get; set; }
        public string Caminho { get; set; }
    }

    public class LinksExternosPesquisa
    {
        public string Descricao { get; set; }
        public string Caminho { get; set; }
        public int Pai { get; set; }
        public int Menu { get; set; }
    }

    public class GerUsuarioRevenda
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// Required rejects null and empty strings. RegularExpressionAttribute only accepts a match
        /// that covers the whole value, so Padrao must be exactly "S" or "N"; "s", "SN" or " S"
        /// fail.
        /// </summary>
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        public string Padrao { get; set; }
        public int? Impressora { get; set; }
        public int? Caixa { get; set; }
        /// <summary>
        /// Without Required, a null or empty NotificacaoPeca passes, since the regex check skips
        /// empty values. Any other value must be exactly "S" or "N", and VisualizarVendedores
        /// follows the same rule.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        public string NotificacaoPeca { get; set; }
        public int? Expedicao { get; set; }
        public int? ImpressoraDllOs { get; set; }
        public int? ImpressoraDllOrcamento { get; set; }
        public string DirProgramaImpressaoDll { get; set; }
        public int? ImpressoraEspecialRomaneio { get; set; }
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        public string VisualizarVendedores { get; set; }
        public int? ImpressoraSeparacaoPecas { get; set; }
    }

    public class GerUsuarioRevendaModel
    {

    }

    public class BuscaCaixaModel
    {
        public int? Caixa { get; set; }
        /// <summary>
        /// DesCaixa must be non-empty and at most 30 characters. The two printer strings below are
        /// optional but capped at 20 characters each.
        /// </summary>
        [Required]
        [MaxLength(30)]
        public string DesCaixa { get; set; }
        public int? Impressora { get; set; }
        [MaxLength(20)]
        public string NumeroSerie { get; set; }
        [MaxLength(20)]
        public string ModeloImpressora { get; set; }
    }

    public class GerUsuarioRomaneio
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int? RomaneioFerramenta { get; set; }
        public int? RomaneioPecas { get; set; }
    }

    public class GravaContatoCampanhaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public int? Campanha { get; set; }
        public int? Vendedor { get; set; }
        public string Mensagem { get; set; }
        public string Descricao { get; set; }
        public string Origem { get; set; }
        public int? TipoRevisaoServico { get; set; }
        public string Chassi { get; set; }
        public long? TipoContato { get; set; }
        public long? SubTipoContato { get; set; }
        public int AnoAgenda { get; set; }
        public int MesAgenda { get; set; }
        public int FormaContato { get; set; }
        public int? OrigemTrafego { get; set; }
        public int PeriodoRespostaQues { get; set; }
        public string QuestionarioResp { get; set; }
        public DateTime? DataInicialContato { get; set; }
        public int ContatoReparoPendente { get; set; }
        public int EmpresaReparoPendente { get; set; }
        public int RevendaReparoPendente { get; set; }

        /// <summary>
        /// The class has no parameterless constructor, so instances are built through this one. The
        /// defaults mark values as unset: tipoContato, subTipoContato and the three *ReparoPendente
        /// values default to -1, and tipoRevisaoServico and origemTrafego default to 0. Their
        /// parameters are non-nullable, so the nullable TipoRevisaoServico, OrigemTrafego,
        /// TipoContato and SubTipoContato always get a number here and are never null after
        /// construction.
        /// </summary>
        public GravaContatoCampanhaModel(int empresa, int revenda, int cliente, int? vendedor, int formaContato = 0, int? campanha = null, string mensagem = null, string descricao = null, string origem = null, int tipoRevisaoServico = 0, string chassi = null, long tipoContato = -1, long subTipoContato = -1, int anoAgenda = 0, int mesAgenda = 0, int origemTrafego = 0, int periodoRespostaQues = 0, string questionarioResp = null, DateTime? dataInicialContato = null, int contatoReparoPendente = -1, int empresaReparoPendente = -1, int revendaReparoPendente = -1)
        {
            Empresa = empresa;
            Revenda = revenda;
            Cliente = cliente;
            Campanha = campanha;
            Vendedor = vendedor;
            Mensagem = mensagem;
            Descricao = descricao;
            Origem = origem;
            TipoRevisaoServico = tipoRevisaoServico;
            Chassi = chassi;
            TipoContato = tipoContato;
            SubTipoContato = subTipoContato;
            AnoAgenda = anoAgenda;
            MesAgenda = mesAgenda;
            FormaContato = formaContato;
            OrigemTrafego = origemTrafego;
            PeriodoRespostaQues = periodoRespostaQues;
            QuestionarioResp = questionarioResp;
            DataInicialContato = dataInicialContato;
            ContatoReparoPendente = contatoReparoPendente;
            EmpresaReparoPendente = empresaReparoPendente;
            RevendaReparoPendente = revendaReparoPendente;
        }
    }

    public class IdentificadorAtendimentoModel
    {
    }

    public class MultiplasMensagensDeRetornoModel
    {
        public string MensagensDeSucesso { get; set; }
        public string MensagensDeAlerta { get; set; }
    }

    public class IdentificadorBaseAtendimentoModel
    {
        /// <summary>
        /// Empresa must be 1 to 999999 inclusive, so the default 0 fails. Usuario allows 0 to
        /// 99999, and Revenda has no validation attribute.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Identificador do usuário deve ter um máximo de 5 digitos.")]
        public int Usuario { get; set; }
        /// <summary>
        /// An absent CodigoOrigem arrives as 0, which Required on an int does not reject; that 0
        /// then falls to the default label below.
        /// </summary>
        [Required]
        public int CodigoOrigem { get; set; }
        /// <summary>
        /// Read-only label derived from CodigoOrigem on every read. It is written to JSON but
        /// ignored on input.
        /// </summary>
        public string IdentificadorOrigem
        {
            get
            {
                // The codes are sparse: numbers with no case, such as 0, 10 to 15 or 91, return
                // "Origem desconhecida". Codes 5 and 33 return the same text, so the label alone
                // does not identify the code.
                switch (CodigoOrigem)
                {
                    case 1: return "Providencias Comprador";
                    case 2: return "Gera Cadastro do Inventário";
                    case 3: return "Consulta Atendimentos Atendidos";
                    case 4: return "Consultar Item no Cálculo da Ordem de Compra";
                    case 5: return "Seleção de Itens para Promoção";
                    case 6: return "Consulta Atendimentos Balcão";
                    case 7: return "Consulta Itens do Estoque";
                    case 8: return "Notas de Entrada";
                    case 9: return "Atendimento Uber";
                    case 16: return "Atendimento Oficina";
                    case 17: return "Consulta Atendimento";
                    case 18: return "Manutenção de Ordem de Serviço";
                    case 19: return "Agendamento Oficina";
                    case 20: return "Seleção de Serviços/Peças na Ordem de Serviço";
                    case 21: return "Seleção de Serviços/Peças Causadora na Ordem de Serviço";
                    case 22: return "Cadastros de Diagnósticos";
                    case 23: return "Cadastros de Serviços";
                    case 24: return "Ver Negociação em Consulta de Orçamentos";
                    case 25: return "Atendimento Rapido de Oficina";
                    case 26: return "Fechamento de Ordem de Serviço";
                    case 27: return "Autoshop - Atendimento";
                    case 28: return "Autoshop - Ordem de Serviço";
                    case 32: return "Atendimento Balcão";
                    case 33: return "Seleção de Itens para Promoção";
                    case 34: return "Manutenção da Ordem de Compra";
                    case 35: return "Cadastros de Kit de Itens";
                    case 36: return "Cotação de Preços no Gerenciamento de Ordens de Compra";
                    case 37: return "Etiquetas com Locação";
                    case 38: return "Inserir itens no Cálculo da Ordem de Compra";
                    case 39: return "Manutenção do Pedido";
                    case 40: return "Controle Financeiro Venda Direta - Gerar Nota Fiscal";
                    case 48: return "Veículos";
                    case 49: return "Recebimento Veículo";
                    case 64: return "Faturamento";
                    case 65: return "Notas Fiscais Despesa";
                    case 81: return "VEP - Carteira Clientes";
                    case 82: return "VEP - Carteira -> Agenda";
                    case 83: return "VEP - Carteira -> Em Andamento";
                    case 84: return "VEP - Carteira -> Expedição";
                    case 85: return "VEP - Atendimento";
                    case 86: return "VEP - Gestão -> Carteira Vendedores";
                    case 87: return "VEP - Consulta Itens do Estoque";
                    case 88: return "VEP - Distribuição de Contatos";
                    case 89: return "VEP - Expedição";
                    case 90: return "VEP - Expedição - Aba Expedição";
                    case 92: return "NF de Remessa de Peças - Atendimento em Campo";
                    default: return "Origem desconhecida";
                }
            }
        }
        public bool? ClienteContactado { get; set; }
    }
    public class PecQuantidadeEstoqueRequest
    {
        public string ItemEstoquePublico { get; set; }
        public IdentificadorBaseAtendimentoModel DadosOrigem { get; set; }
    }
    public class PecListContato
    {
        public long Contato { get; set; }
    }
    public class PecListItens
    {
        public int Item { get; set; }
    }

    public class DadosIdentificacaoAtendimentoModel : IdentificadorBaseAtendimentoModel
    {
        [Required]
        public long Contato { get; set; }
        /// <summary>
        /// NullValueHandling.Ignore leaves NroOs out of the serialized JSON when it is null,
        /// instead of writing "NroOs": null. TipoServicoOS below behaves the same way.
        /// </summary>
        [JsonProperty("NroOs", NullValueHandling = NullValueHandling.Ignore)]
        public int? NroOs { get; set; }

        /// <summary>
        /// RegularExpressionAttribute accepts only a match that spans the whole value, and null or
        /// empty passes. That leaves two shapes. One is a single B, E, I, F, G or R, such as "B".
        /// The other is E, I, G, R or C followed by a number from 1 to 99999 with no leading zero,
        /// such as "C12". "C" alone, "E0" and "E012" fail.
        /// </summary>
        [RegularExpression("^([BEIFGR]\\b)|^([EIGRC](([1-9][0-9]{0,4}|99999))$)", ErrorMessage = "Escolha o tipo de serviço")]
        [JsonProperty("TipoServicoOS", NullValueHandling = NullValueHandling.Ignore)]
        public string TipoServicoOS { get; set; }
    }

    public class DadosConfirmaPreparoVolumesModel
    {
        public string Status { get; set; }
        public DateTime DataHoraAtual { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }

        /// <summary>
        /// Inherits the origin fields and their validation. Contato is optional here, while
        /// DadosIdentificacaoAtendimentoModel marks its Contato as Required.
        /// </summary>
        public class DadosCriaAtendimentoModel : IdentificadorBaseAtendimentoModel
    {
        [Required]
        public int Cliente { get; set; }
        public string TipoTransacao { get; set; }
        public long? Contato { get; set; }
        public CRM.CacDadosContatoModel DadosContato { get; set; }
    }

    public class NumeroOrcamentoModel
    {
        public long NumeroOrcamento { get; set; }
        public DateTime DataOrcamento { get; set; }
        public DateTime DataValidade { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// Gross is not stored: it is recomputed as net plus discount, so ValorLiquido 90 and
        /// ValorDesconto 10 give 100. It has no setter, so a gross value in incoming JSON is
        /// ignored.
        /// </summary>
        public decimal ValorBruto { get { return ValorLiquido + ValorDesconto; } }
        public decimal ValorDesconto { get; set; }
        public decimal ValorLiquido { get; set; }
    }

    public class DadosIdentificacaoOrcamentoModel
    {
        public DadosIdentificacaoAtendimentoModel InfoContato { get; set; }
        public long NumeroOrcamento { get; set; }
    }
    public class IdentificadorClienteSMSModel
    {
        public int? FormaContatoSms { get; set; }
        public char? EnviarMensagemSms { get; set; }
        /// <summary>
        /// Only an uppercase 'S' counts. Null falls back to 'N', so a missing flag, 'N' or a
        /// lowercase 's' all give false.
        /// </summary>
        public bool RevendaEnviaMensagemSms { get { return this.EnviarMensagemSms.GetValueOrDefault('N') == 'S'; } }
        public char? AceitaSms { get; set; }
        /// <summary>
        /// Needs both the client's 'S' consent and a complete phone. AceitaSms 'S' with DddCelular
        /// 11 but no TelefoneCelular still gives false.
        /// </summary>
        public bool ClienteRecebeMensagemSms { get { return this.AceitaSms.GetValueOrDefault('N') == 'S' && this.CadastroCompletoParaSms; } }
        public int? DddCelular { get; set; }
        public int? PaisCelular { get; set; }
        public long? TelefoneCelular { get; set; }
        /// <summary>
        /// Checks only the area code and the number; PaisCelular may be null and the record still
        /// counts as complete.
        /// </summary>
        public bool CadastroCompletoParaSms
        {
            get
            {
                return (this.DddCelular.HasValue && this.TelefoneCelular.HasValue);
            }
        }
    }

    public class QuantidadesItemNaRevendaModel
    {
        /// <summary>
        /// Quantities are doubles. The four nullable ones below keep a missing figure distinct from
        /// zero, while the others default to 0.
        /// </summary>
        public double QuantidadeContabil { get; set; }
        public double QuantidadePedida { get; set; }
        public double QuantidadeReservadoOficina { get; set; }
        public double QuantidadeNegociacao { get; set; }
        public double QuantidadeAlocada { get; set; }
        public double QuantidadeOrcada { get; set; }
        public double QuantidadeLitigio { get; set; }
        public double QuantidadeTransito { get; set; }
        public double QuantidadeTerceiros { get; set; }
        public double QuantidadeConferencia { get; set; }
        public double QuantidadeComprometida { get; set; }
        public double QuantidadeFabricacao { get; set; }
        public double QuantidadeNegociacaoBoutique { get; set; }
        public double QuantidadeBoutique { get; set; }
        public double? QuantidadeOrdem { get; set; }
        public double? QuantidadePertenceTerceiros { get; set; }
        public double? QuantidadeEntregaFutura { get; set; }
        public double? QuantidadeSaidaFutura { get; set; }
        public double QtdFulfillment { get; set; }
        public double QtdFulfillmentNeg { get; set; }

    }

    public class InfoCustoNaItemRevendaModel
    {
        public double? CustoMedio { get; set; }
        public double? CustoMedioSemIcmsRetido { get; set; }
        public double? CustoMedioTerceiros { get; set; }
        public double? CustoReposicao { get; set; }
    }

    public class AtualizaDemandaHistoricaNaItemRevendaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodigoEstoque { get; set; }
        public int AnoLancamento { get; set; }
        public int MesLancamento { get; set; }
        public int DemandaBalcao { get; set; }
        public int DemandaOficina { get; set; }
        public int DemandaTelemark { get; set; }
        public int OcorrenciaVendas { get; set; }
        /// <summary>
        /// MaxLength(1) limits each classification to a single character; null passes.
        /// </summary>
        [MaxLength(1)]
        public string ClassificacaoABC { get; set; }
        [MaxLength(1)]
        public string Classificacao123 { get; set; }
        public double? TaxaEsgotamento { get; set; }
    }

    public class ConsultaDadosFatMovimentoItemModel
    {
        public decimal Quantidade { get; set; }
        public decimal? CustoMedio { get; set; }
        public int? CodigoItemEstoque { get; set; }
        public char Tipo { get; set; }
        public char Identificacao { get; set; }
        public char? AtualizaDemanda { get; set; }
        public int? OperacaoOriginal { get; set; }
        public char SubtipoOriginal { get; set; }
        public char SubtipoTransacao { get; set; }
    }

    public class EstoqueInicialNaItemRevendaResumoModel
    {
        public double ValorEstoque { get; set; }
        public double QuantidadeContabil { get; set; }
    }

    public class InfoSolicitacaoOrcamento
    {
        /// <summary>
        /// Column gives the column name each property maps to, for example NRO_SOLICITACAO for
        /// NroSolicitacao.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.Column("CONTATO")]
        public long Contato { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("NRO_OS")]
        public int? NroOs { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("NRO_ORCAMENTO")]
        public long NroOrcamento { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("USUARIO_APROV")]
        public int? UsuarioAprov { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("APROVADO")]
        public char? Aprovado { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("DTA_VALIDADE")]
        public DateTime DtaValidade { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.Column("DIAS_VENCIMENTO")]
        public int? DiasVencimento { get; set; }
    }

    public class TipoTransacaoAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
        public string Uf { get; set; }
        public int? Categoria { get; set; }
        public bool? ExisteTransacao { get; set; }
    }

    public class InfoAplicacaoModel
    {
        public string versaoBuildAplicacao { get; set; }
        public string diretorioAplicacao { get; set; }    
        public InfoBancoDadosModel bancoDados { get; set; }
        public InfoSistemaOperacionalModel infoSistemaOperacional { get; set; }
    }

    public class InfoBancoDadosModel
    {
        public string tipo { get; set; }
        public System.Collections.Generic.List<string> versao { get; set; }
        public string endereco { get; set; }
        public string versaoSistema { get; set; }
    }

    public class InfoSistemaOperacionalModel
    {
        public string versaoSistemaOperacional { get; set; }
        public string versaoDotNetCore { get; set; }

    }

    public class InfoRevendaModel
    {
        public String NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string NomeUsuario { get; set; }
        public DateTime Data { get; set; }     
    }

    public class InsereMonitorSqlBarramentoModel
    {
        public InsereMonitorSqlBarramentoModel()
        {
            // Starts logs as an empty list, so entries can be added to a freshly built instance
            // without a null check.
            this.logs = new System.Collections.Generic.List<LogsSqlMonitor>();
        }

        /// <summary>
        /// JsonProperty fixes the camelCase names used on the wire; TP, for example, goes out as
        /// "tp".
        /// </summary>
        [JsonProperty("empresa")]
        public string Empresa { get; set; }

        [JsonProperty("identificador")]
        public string Identificador { get; set; }

        [JsonProperty("nomeUsuario")]
        public string NomeUsuario { get; set; }

        [JsonProperty("tp")]
        public string TP { get; set; }

        [JsonProperty("logs")]
        public System.Collections.Generic.List<LogsSqlMonitor> logs { get; set; }
    }

    public class EnviaInformacaoBeltaroMonitor
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string IdSeq { get; set; }
        public string IdUsuario { get; set; }
        public string TP { get; set; }
    }
    
    public class LogsSqlMonitor
    {
        /// <summary>
        /// Each log entry is written with the lowercase names criadoEm, tipo, identificador and
        /// log, matching the naming of its container.
        /// </summary>
        [JsonProperty("criadoEm")]
        public DateTime CriadoEm { get; set; }
        [JsonProperty("tipo")]
        public string Tipo { get; set; }
        [JsonProperty("identificador")]
        public string Identificador { get; set; }
        [JsonProperty("log")]
        public string Log { get; set; }
    }
    public class InsightsLogEventoModel
    {
        /// <summary>
        /// Range(1, 999999) here and Range(1, 99) below exclude 0. An omitted Empresa or Revenda
        /// arrives as 0 and fails, even though Required alone would accept it.
        /// </summary>
        [Required]
        [Range(1, 999999)]
        public int Empresa { get; set; }
        [Required]
        [Range(1, 99)]
        public int Revenda { get; set; }
        /// <summary>
        /// Evento and Aplicacao must be non-empty strings; Menu and VersaoAplicacao carry no
        /// attributes and are optional.
        /// </summary>
        [Required]    
        public string Evento { get; set; }    
        public string Menu { get; set; }
        [Required]
        public string Aplicacao { get; set; }    
        public string VersaoAplicacao { get; set; }
        /// <summary>
        /// Optional, and no attribute constrains its keys or values.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> DadosAdicionais { get; set; }    
    }
}
