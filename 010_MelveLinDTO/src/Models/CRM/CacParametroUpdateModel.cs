/*
 * Builds one flat object that carries both the old and the new key of a parameter record, along
 * with every setting to store. The constructor first takes Empresa and Revenda from
 * registroOriginal into OriginalEmpresa and OriginalRevenda. It then copies Empresa, Revenda and
 * every remaining setting one by one from registroBase into the inherited properties. Only this
 * two-argument constructor is declared, so an instance can't be built without both source objects.
 * The second argument has the same type as IdentificadorRegistro in
 * CacParametroEstruturaUpdateModel.
 */
namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Inherits every setting property from CacParametroCompletoModel and adds only the two
    /// Original fields, so one object exposes both the old key and the key to write. The
    /// constructor has no explicit base call, so the implicit base() runs first.
    /// CacParametroCompletoModel must therefore keep an accessible parameterless constructor for
    /// this class to compile.
    /// </summary>
    public class CacParametroUpdateModel : CacParametroCompletoModel
    {
        /// <summary>
        /// Receives registroOriginal.Empresa, never registroBase.Empresa. When the two inputs
        /// agree, this equals Empresa. When they differ, this keeps the registroOriginal value
        /// while Empresa takes the new one.
        /// </summary>
        public int OriginalEmpresa { get; set; }

        /// <summary>
        /// Paired with OriginalEmpresa: both come from registroOriginal, so together they form the
        /// old key next to the new Empresa and Revenda.
        /// </summary>
        public int OriginalRevenda { get; set; }

        // Constructor that accepts 2 arguments
        public CacParametroUpdateModel(CacParametroCompletoModel registroBase, CacParametroBaseModel registroOriginal)
        {
            // registroOriginal is read first. If it is null, a NullReferenceException is thrown
            // here, before any property is set. If registroBase is null, the exception comes one
            // line later. In both cases no instance reaches the caller, because an object whose
            // constructor throws is never returned.
            this.OriginalEmpresa = registroOriginal.Empresa;
            // Each Original value is assigned next to its new counterpart so the old/new pairs are
            // easy to compare. No line in the constructor reads a value written by an earlier
            // line, so the order of assignments carries no dependency.
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            // Example: registroOriginal with Empresa 1 and Revenda 2, and registroBase with
            // Empresa 1 and Revenda 5, give OriginalEmpresa 1, Empresa 1, OriginalRevenda 2 and
            // Revenda 5. Only the Revenda part of the key differs.
            this.Revenda = registroBase.Revenda;
            // From here on, each line copies one same-named property from registroBase. An
            // inherited property with no line here keeps whatever the base constructor left in it.
            // A property added to CacParametroCompletoModel is therefore not carried over until a
            // matching assignment is added.
            this.HoraAlertaIni = registroBase.HoraAlertaIni;
            this.HoraAlertaFim = registroBase.HoraAlertaFim;
            this.FeriadoNacional = registroBase.FeriadoNacional;
            this.MostrarCampanhas = registroBase.MostrarCampanhas;
            this.IntegracaoCentralTelefonica = registroBase.IntegracaoCentralTelefonica;
            this.ReagendarContatoVencido = registroBase.ReagendarContatoVencido;
            this.NroHorasAlertaReclamacao = registroBase.NroHorasAlertaReclamacao;
            this.NroHorasEscalarReclamacao = registroBase.NroHorasEscalarReclamacao;
            this.UsuariosMensagemReclamacao = registroBase.UsuariosMensagemReclamacao;
            this.QuestionarioPadraoManual = registroBase.QuestionarioPadraoManual;
            this.QuestionarioPadraoOficina = registroBase.QuestionarioPadraoOficina;
            this.QuestionarioPadraoPecas = registroBase.QuestionarioPadraoPecas;
            this.QuestionarioPadraoVeiculo = registroBase.QuestionarioPadraoVeiculo;
            // Email settings are not contiguous. Besides UsuarioEmail, SenhaEmail, HostEmail and
            // PortEmail here, related values are copied further down: RemetenteEmail,
            // UtilizaSslEmail, UtilizaOffice365 and RequerTlsEmail, plus a separate set whose
            // names carry Sms. A change to email settings has to cover all of them.
            this.UsuarioEmail = registroBase.UsuarioEmail;
            this.SenhaEmail = registroBase.SenhaEmail;
            this.HostEmail = registroBase.HostEmail;
            this.PortEmail = registroBase.PortEmail;
            this.RequisitarTelefone = registroBase.RequisitarTelefone;
            this.NroHorasBloqueioUsu = registroBase.NroHorasBloqueioUsu;
            this.RegistrarLigacaoCt = registroBase.RegistrarLigacaoCt;
            this.ClientePadraoCt = registroBase.ClientePadraoCt;
            // DesContatoCt opens the first group that copies a Forma, Tipo, SubTipo and
            // OrigemTrafego quartet under one suffix. Later groups do the same with RegVis, Seg,
            // Con, Sms, Acao, PerTroca and IntegTerceiros. A new member of the quartet needs a
            // line in each group.
            this.DesContatoCt = registroBase.DesContatoCt;
            this.FormaContatoCt = registroBase.FormaContatoCt;
            this.TipoContatoCt = registroBase.TipoContatoCt;
            this.SubTipoContatoCt = registroBase.SubTipoContatoCt;
            this.OrigemTrafegoCt = registroBase.OrigemTrafegoCt;
            this.ClassificaClienteEspecial = registroBase.ClassificaClienteEspecial;
            // The C1, C2 and C3 blocks each copy the same nine settings: MailUsu, NroVeiculo,
            // Marca, Modelo, PeriodoAquisicao, TipoVeiculo, LocalCompra, Condicao and Revisao. In
            // the C2 block, Marca is copied before NroVeiculo. Because the assignments are
            // independent this changes nothing, but a line-by-line comparison of the blocks must
            // allow for it.
            this.MailUsuC1 = registroBase.MailUsuC1;
            this.NroVeiculoC1 = registroBase.NroVeiculoC1;
            this.MarcaC1 = registroBase.MarcaC1;
            this.ModeloC1 = registroBase.ModeloC1;
            this.PeriodoAquisicaoC1 = registroBase.PeriodoAquisicaoC1;
            this.TipoVeiculoC1 = registroBase.TipoVeiculoC1;
            this.LocalCompraC1 = registroBase.LocalCompraC1;
            this.CondicaoC1 = registroBase.CondicaoC1;
            this.RevisaoC1 = registroBase.RevisaoC1;
            this.MailUsuC2 = registroBase.MailUsuC2;
            this.MarcaC2 = registroBase.MarcaC2;
            this.NroVeiculoC2 = registroBase.NroVeiculoC2;
            this.ModeloC2 = registroBase.ModeloC2;
            this.PeriodoAquisicaoC2 = registroBase.PeriodoAquisicaoC2;
            this.TipoVeiculoC2 = registroBase.TipoVeiculoC2;
            this.LocalCompraC2 = registroBase.LocalCompraC2;
            this.CondicaoC2 = registroBase.CondicaoC2;
            this.RevisaoC2 = registroBase.RevisaoC2;
            this.MailUsuC3 = registroBase.MailUsuC3;
            this.NroVeiculoC3 = registroBase.NroVeiculoC3;
            this.MarcaC3 = registroBase.MarcaC3;
            this.ModeloC3 = registroBase.ModeloC3;
            this.PeriodoAquisicaoC3 = registroBase.PeriodoAquisicaoC3;
            this.TipoVeiculoC3 = registroBase.TipoVeiculoC3;
            this.LocalCompraC3 = registroBase.LocalCompraC3;
            this.CondicaoC3 = registroBase.CondicaoC3;
            this.RevisaoC3 = registroBase.RevisaoC3;
            this.AlertaClienteReclamacao = registroBase.AlertaClienteReclamacao;
            this.ValidadeReclamacaoCliente = registroBase.ValidadeReclamacaoCliente;
            this.UsuAlertaClienteReclamacao = registroBase.UsuAlertaClienteReclamacao;
            // NroHorasContato here and DiasAdiam further down each come in the same four variants:
            // Frio, Morno, Quente and Super. Keep the two sets in step when a variant is added or
            // removed.
            this.NroHorasContatoFrio = registroBase.NroHorasContatoFrio;
            this.NroHorasContatoMorno = registroBase.NroHorasContatoMorno;
            this.NroHorasContatoQuente = registroBase.NroHorasContatoQuente;
            this.NroHorasContatoSuper = registroBase.NroHorasContatoSuper;
            this.BloquearContatoEncerrado = registroBase.BloquearContatoEncerrado;
            this.GeraVisitaSabado = registroBase.GeraVisitaSabado;
            this.GeraVisitaMeioexpediente = registroBase.GeraVisitaMeioexpediente;
            this.DiasAtualizacaoCliente = registroBase.DiasAtualizacaoCliente;
            this.FormaContatoRegVis = registroBase.FormaContatoRegVis;
            this.TipoContatoRegVis = registroBase.TipoContatoRegVis;
            this.SubTipoContatoRegVis = registroBase.SubTipoContatoRegVis;
            this.OrigemTrafegoRegVis = registroBase.OrigemTrafegoRegVis;
            // Eight user settings are copied as two parallel sets, UsuSugestao and UsuReclamacao.
            // Each set has Veiculos, AssisTecnica, Pecas and Financeiro.
            this.UsuSugestaoVeiculos = registroBase.UsuSugestaoVeiculos;
            this.UsuSugestaoAssisTecnica = registroBase.UsuSugestaoAssisTecnica;
            this.UsuSugestaoPecas = registroBase.UsuSugestaoPecas;
            this.UsuSugestaoFinanceiro = registroBase.UsuSugestaoFinanceiro;
            this.UsuReclamacaoVeiculos = registroBase.UsuReclamacaoVeiculos;
            this.UsuReclamacaoAssisTecnica = registroBase.UsuReclamacaoAssisTecnica;
            this.UsuReclamacaoPecas = registroBase.UsuReclamacaoPecas;
            this.UsuReclamacaoFinanceiro = registroBase.UsuReclamacaoFinanceiro;
            this.DiasRecepcao = registroBase.DiasRecepcao;
            this.DiasAdiamFrio = registroBase.DiasAdiamFrio;
            this.DiasAdiamMorno = registroBase.DiasAdiamMorno;
            this.DiasAdiamQuente = registroBase.DiasAdiamQuente;
            this.DiasAdiamSuper = registroBase.DiasAdiamSuper;
            this.BloqueioContatoPorCliente = registroBase.BloqueioContatoPorCliente;
            this.VincularAgendas = registroBase.VincularAgendas;
            this.RequisitarCategoria = registroBase.RequisitarCategoria;
            this.CategoriaPadrao = registroBase.CategoriaPadrao;
            // Resgate settings are scattered rather than grouped. HabilitarResgate and
            // DepartamentoResgate are copied here. UsuarioResgate, ResgateTempoLimite,
            // ResgateFormaContato, NroMinutosResgate, ResgatePropostaAberta,
            // ResgateTiposInteresse, ResgateTipoContagem, ResgateNaodevolverSemProv,
            // EnviarResgateGerente, EnviarResgateMesmoDepto, ResgateAutomaticoServico,
            // ResgateListaUsuariosIgnorar and ResgateAutomatico follow much later. Searching by
            // name is the reliable way to find them all.
            this.HabilitarResgate = registroBase.HabilitarResgate;
            this.DepartamentoResgate = registroBase.DepartamentoResgate;
            this.HabilitarCopiaContato = registroBase.HabilitarCopiaContato;
            this.UsaSistemaSomatel = registroBase.UsaSistemaSomatel;
            this.AvisaDonoContato = registroBase.AvisaDonoContato;
            this.TrocaVendedorPosvenda = registroBase.TrocaVendedorPosvenda;
            this.CpfSemRgProspect = registroBase.CpfSemRgProspect;
            this.TipoAtendimento = registroBase.TipoAtendimento;
            this.TipoContatoSeg = registroBase.TipoContatoSeg;
            this.SubTipoContatoSeg = registroBase.SubTipoContatoSeg;
            this.FormaContatoSeg = registroBase.FormaContatoSeg;
            this.OrigemTrafegoSeg = registroBase.OrigemTrafegoSeg;
            this.TipoContatoCon = registroBase.TipoContatoCon;
            this.SubTipoContatoCon = registroBase.SubTipoContatoCon;
            this.FormaContatoCon = registroBase.FormaContatoCon;
            this.OrigemTrafegoCon = registroBase.OrigemTrafegoCon;
            this.EnviarMensagemSms = registroBase.EnviarMensagemSms;
            // The ten Sms flags copied here are matched one for one, in the same order, by the ten
            // Carta-suffixed properties that follow. SmsEntregaVei and SmsEntregaVeiCarta form an
            // eleventh such pair, copied much later.
            this.SmsAberturaOs = registroBase.SmsAberturaOs;
            this.SmsInicioOs = registroBase.SmsInicioOs;
            this.SmsConclusaoOs = registroBase.SmsConclusaoOs;
            this.SmsPecaReq = registroBase.SmsPecaReq;
            this.SmsOrcamento = registroBase.SmsOrcamento;
            this.SmsSeguro = registroBase.SmsSeguro;
            this.SmsRevisao = registroBase.SmsRevisao;
            this.SmsAniver = registroBase.SmsAniver;
            this.SmsRecall = registroBase.SmsRecall;
            this.SmsAgenda = registroBase.SmsAgenda;
            this.SmsAberturaOsCarta = registroBase.SmsAberturaOsCarta;
            this.SmsInicioOsCarta = registroBase.SmsInicioOsCarta;
            this.SmsConclusaoOsCarta = registroBase.SmsConclusaoOsCarta;
            this.SmsPecaReqCarta = registroBase.SmsPecaReqCarta;
            this.SmsOrcamentoCarta = registroBase.SmsOrcamentoCarta;
            this.SmsSeguroCarta = registroBase.SmsSeguroCarta;
            this.SmsRevisaoCarta = registroBase.SmsRevisaoCarta;
            this.SmsAniverCarta = registroBase.SmsAniverCarta;
            this.SmsRecallCarta = registroBase.SmsRecallCarta;
            this.SmsAgendaCarta = registroBase.SmsAgendaCarta;
            // SmsAgendaTempo has no Carta counterpart. It closes the Sms flag block before the Sms
            // Forma/Tipo/SubTipo/OrigemTrafego quartet.
            this.SmsAgendaTempo = registroBase.SmsAgendaTempo;
            this.FormaContatoSms = registroBase.FormaContatoSms;
            this.TipoContatoSms = registroBase.TipoContatoSms;
            this.SubTipoContatoSms = registroBase.SubTipoContatoSms;
            this.OrigemTrafegoSms = registroBase.OrigemTrafegoSms;
            this.PaisCelularPadrao = registroBase.PaisCelularPadrao;
            this.FrequenciaSms = registroBase.FrequenciaSms;
            this.SmsOsInterna = registroBase.SmsOsInterna;
            this.SmsOsExterna = registroBase.SmsOsExterna;
            this.SmsOsRevisao = registroBase.SmsOsRevisao;
            this.SmsOsGarantia = registroBase.SmsOsGarantia;
            // A second group of email values, each named with an Sms suffix. It is copied
            // separately from UsuarioEmail, SenhaEmail, HostEmail and PortEmail, so filling one
            // group does not fill the other.
            this.UsuarioEmailSms = registroBase.UsuarioEmailSms;
            this.SenhaEmailSms = registroBase.SenhaEmailSms;
            this.ServidorEmailSms = registroBase.ServidorEmailSms;
            this.PortaEmailSms = registroBase.PortaEmailSms;
            this.EmailSms = registroBase.EmailSms;
            this.MultiplasRespostas = registroBase.MultiplasRespostas;
            this.UsuarioResgate = registroBase.UsuarioResgate;
            this.ObrigatorioProvidenciaPalm = registroBase.ObrigatorioProvidenciaPalm;
            this.UtilizaTelaEstIntermediario = registroBase.UtilizaTelaEstIntermediario;
            this.DigitroUtilizaIntegracao = registroBase.DigitroUtilizaIntegracao;
            this.ClienteInativoDif = registroBase.ClienteInativoDif;
            // Four numbered triples, each made of QtdDiasInaIni, QtdDiasInaFim and CorDiasIna. The
            // constructor copies them without comparing any of the values to each other.
            this.QtdDiasInaIni1 = registroBase.QtdDiasInaIni1;
            this.QtdDiasInaFim1 = registroBase.QtdDiasInaFim1;
            this.CorDiasIna1 = registroBase.CorDiasIna1;
            this.QtdDiasInaIni2 = registroBase.QtdDiasInaIni2;
            this.QtdDiasInaFim2 = registroBase.QtdDiasInaFim2;
            this.CorDiasIna2 = registroBase.CorDiasIna2;
            this.QtdDiasInaIni3 = registroBase.QtdDiasInaIni3;
            this.QtdDiasInaFim3 = registroBase.QtdDiasInaFim3;
            this.CorDiasIna3 = registroBase.CorDiasIna3;
            this.QtdDiasInaIni4 = registroBase.QtdDiasInaIni4;
            this.QtdDiasInaFim4 = registroBase.QtdDiasInaFim4;
            this.CorDiasIna4 = registroBase.CorDiasIna4;
            this.UsuarioMktPerseguicao = registroBase.UsuarioMktPerseguicao;
            this.NroHorasMktPerseguicao = registroBase.NroHorasMktPerseguicao;
            this.RemetenteEmail = registroBase.RemetenteEmail;
            this.DiasTrocaVeiculo = registroBase.DiasTrocaVeiculo;
            this.MostraRevisoesAberturaOs = registroBase.MostraRevisoesAberturaOs;
            // The Agenda-prefixed settings are copied one by one here. AgendaMotivoFecContato,
            // AgendaMotivoAgenFilial and AgendaMotivoTransferContato share the prefix but are
            // copied later.
            this.AgendaTipoContato = registroBase.AgendaTipoContato;
            this.AgendaSubTipoContato = registroBase.AgendaSubTipoContato;
            this.AgendaFormaAtivo = registroBase.AgendaFormaAtivo;
            this.AgendaFormaReceptivo = registroBase.AgendaFormaReceptivo;
            this.AgendaFormaPresen = registroBase.AgendaFormaPresen;
            this.AgendaOriAtivo = registroBase.AgendaOriAtivo;
            this.AgendaOriReceptivo = registroBase.AgendaOriReceptivo;
            this.AgendaOriPresencial = registroBase.AgendaOriPresencial;
            this.AgendaClienteNaoidentificado = registroBase.AgendaClienteNaoidentificado;
            this.InteressesPorContato = registroBase.InteressesPorContato;
            this.BloqueiaQtdInteresse = registroBase.BloqueiaQtdInteresse;
            this.TipoContatoAcao = registroBase.TipoContatoAcao;
            this.SubTipoContatoAcao = registroBase.SubTipoContatoAcao;
            this.FormaContatoAcao = registroBase.FormaContatoAcao;
            this.OrigemTrafegoAcao = registroBase.OrigemTrafegoAcao;
            this.TipoCliente = registroBase.TipoCliente;
            this.UsaPeriodoTroca = registroBase.UsaPeriodoTroca;
            this.KmAntTroca = registroBase.KmAntTroca;
            this.DiasAntTroca = registroBase.DiasAntTroca;
            this.KmAgendaCliente = registroBase.KmAgendaCliente;
            this.DiasAgendaCliente = registroBase.DiasAgendaCliente;
            this.UsuAvisoErroagendamento = registroBase.UsuAvisoErroagendamento;
            this.PerMinAgendaTroca = registroBase.PerMinAgendaTroca;
            this.AgendaMotivoFecContato = registroBase.AgendaMotivoFecContato;
            this.AgendaMotivoAgenFilial = registroBase.AgendaMotivoAgenFilial;
            this.TipoContatoPerTroca = registroBase.TipoContatoPerTroca;
            this.SubTipoContatoPerTroca = registroBase.SubTipoContatoPerTroca;
            this.FormaContatoPerTroca = registroBase.FormaContatoPerTroca;
            this.OrigemTrafegoPerTroca = registroBase.OrigemTrafegoPerTroca;
            this.ReagendarContatoFechado = registroBase.ReagendarContatoFechado;
            this.UtilizaSslEmail = registroBase.UtilizaSslEmail;
            this.AvisaVendedorCliOfi = registroBase.AvisaVendedorCliOfi;
            this.UsuariosAlertaOs = registroBase.UsuariosAlertaOs;
            this.EnviarMsgReclamacao = registroBase.EnviarMsgReclamacao;
            this.ProvedorSms = registroBase.ProvedorSms;
            this.UtilizaOffice365 = registroBase.UtilizaOffice365;
            // Seven Rse-prefixed settings are copied together. RseQuestionario and
            // RseQuestionarioPadrao are distinct properties.
            this.RseQuestionario = registroBase.RseQuestionario;
            this.RseFormatel = registroBase.RseFormatel;
            this.RseFormaweb = registroBase.RseFormaweb;
            this.RseFormapre = registroBase.RseFormapre;
            this.RseOrigemlead = registroBase.RseOrigemlead;
            this.RseOrigemoficina = registroBase.RseOrigemoficina;
            this.RseQuestionarioPadrao = registroBase.RseQuestionarioPadrao;
            this.SmsEntregaVei = registroBase.SmsEntregaVei;
            this.SmsEntregaVeiCarta = registroBase.SmsEntregaVeiCarta;
            this.ResgateTempoLimite = registroBase.ResgateTempoLimite;
            this.PesqContatoOutrasRev = registroBase.PesqContatoOutrasRev;
            this.SmsEntregaHora = registroBase.SmsEntregaHora;
            this.ResgateFormaContato = registroBase.ResgateFormaContato;
            this.UrlServicoSms = registroBase.UrlServicoSms;
            this.UtilizaSmsInterativoAgenda = registroBase.UtilizaSmsInterativoAgenda;
            // InteratividadeAgendaUrlret sits between L4 and L5, so the numbered L1 to L5 lines
            // are not contiguous. When this block changes, all five plus Urlret must keep an
            // assignment.
            this.InteratividadeAgendaL1 = registroBase.InteratividadeAgendaL1;
            this.InteratividadeAgendaL2 = registroBase.InteratividadeAgendaL2;
            this.InteratividadeAgendaL3 = registroBase.InteratividadeAgendaL3;
            this.InteratividadeAgendaL4 = registroBase.InteratividadeAgendaL4;
            this.InteratividadeAgendaUrlret = registroBase.InteratividadeAgendaUrlret;
            this.InteratividadeAgendaL5 = registroBase.InteratividadeAgendaL5;
            this.NroMinutosResgate = registroBase.NroMinutosResgate;
            this.ResgatePropostaAberta = registroBase.ResgatePropostaAberta;
            this.AberturaProposta = registroBase.AberturaProposta;
            this.InfJustEncerPosVenda = registroBase.InfJustEncerPosVenda;
            this.MotivoPadraoPesquisa = registroBase.MotivoPadraoPesquisa;
            this.UsuarioPesquisaReclame = registroBase.UsuarioPesquisaReclame;
            this.EnviaContatoVendBloq = registroBase.EnviaContatoVendBloq;
            this.ResgateTiposInteresse = registroBase.ResgateTiposInteresse;
            this.NroTentativas = registroBase.NroTentativas;
            this.MotivoCancelamentoPesquisa = registroBase.MotivoCancelamentoPesquisa;
            this.ContatoBalcao = registroBase.ContatoBalcao;
            this.ContatoOficina = registroBase.ContatoOficina;
            this.NotaMinimaRec = registroBase.NotaMinimaRec;
            this.ObrigaTestdriveAtendimento = registroBase.ObrigaTestdriveAtendimento;
            this.FaaQuestionarioResgate = registroBase.FaaQuestionarioResgate;
            this.FaaQuestaoResgAvalVend = registroBase.FaaQuestaoResgAvalVend;
            this.FaaQuestaoResgBestdrive = registroBase.FaaQuestaoResgBestdrive;
            this.ObrigaQuestionarioAtend = registroBase.ObrigaQuestionarioAtend;
            this.StatusContatoCancPesquisa = registroBase.StatusContatoCancPesquisa;
            this.DescricaoNovoContatoFaa = registroBase.DescricaoNovoContatoFaa;
            this.ResgateTipoContagem = registroBase.ResgateTipoContagem;
            this.ResgateNaodevolverSemProv = registroBase.ResgateNaodevolverSemProv;
            this.ObrigaMotivoNaovenda = registroBase.ObrigaMotivoNaovenda;
            this.OrigemTrafegoIntegracao = registroBase.OrigemTrafegoIntegracao;
            this.OrigemTrafegoIcarros = registroBase.OrigemTrafegoIcarros;
            this.EnviarResgateGerente = registroBase.EnviarResgateGerente;
            this.EnviarResgateMesmoDepto = registroBase.EnviarResgateMesmoDepto;
            this.TransferirContatoAgenda = registroBase.TransferirContatoAgenda;
            this.AgendaMotivoTransferContato = registroBase.AgendaMotivoTransferContato;
            this.MotivoAcaoCorretiva = registroBase.MotivoAcaoCorretiva;
            this.ResgateAutomaticoServico = registroBase.ResgateAutomaticoServico;
            this.IntegracaoCtProgramasExt = registroBase.IntegracaoCtProgramasExt;
            this.OrigemTrafegoLeadvw = registroBase.OrigemTrafegoLeadvw;
            this.UtilizaIntegracaoLeadvw = registroBase.UtilizaIntegracaoLeadvw;
            this.SegmentoPadrao = registroBase.SegmentoPadrao;
            this.FecharContatoCrm = registroBase.FecharContatoCrm;
            this.UsuariosNotifContatoVei = registroBase.UsuariosNotifContatoVei;
            this.UsuariosNotifContatoOfi = registroBase.UsuariosNotifContatoOfi;
            this.ObrigaCpfCliSimplificado = registroBase.ObrigaCpfCliSimplificado;
            this.DiasLimiteProximoContato = registroBase.DiasLimiteProximoContato;
            this.DtaBaseContatos = registroBase.DtaBaseContatos;
            this.UtilizaDtaBaseVendedor = registroBase.UtilizaDtaBaseVendedor;
            this.ContabilizaContatosTel = registroBase.ContabilizaContatosTel;
            this.ResgateListaUsuariosIgnorar = registroBase.ResgateListaUsuariosIgnorar;
            this.ResgateAutomatico = registroBase.ResgateAutomatico;
            // AtualizaContatosAutom is copied along with three variants ending in A, F and T. Each
            // is a separate property, so all four need their own line.
            this.AtualizaContatosAutom = registroBase.AtualizaContatosAutom;
            this.AtualizaContatosAutomA = registroBase.AtualizaContatosAutomA;
            this.AtualizaContatosAutomF = registroBase.AtualizaContatosAutomF;
            this.AtualizaContatosAutomT = registroBase.AtualizaContatosAutomT;
            this.UtilizarNroContatos = registroBase.UtilizarNroContatos;
            this.UsuarioNovoContato = registroBase.UsuarioNovoContato;
            this.VendedoresSemBloquearRamal = registroBase.VendedoresSemBloquearRamal;
            this.CriarProvidenciaEmail = registroBase.CriarProvidenciaEmail;
            this.ClienteNaoIdentificado = registroBase.ClienteNaoIdentificado;
            this.RequerTlsEmail = registroBase.RequerTlsEmail;
            this.UsuariosNotifContatoUsu = registroBase.UsuariosNotifContatoUsu;
            this.UsuariosNotifNovaFicha = registroBase.UsuariosNotifNovaFicha;
            this.UsuariosNotifOfiExtra = registroBase.UsuariosNotifOfiExtra;
            this.GravarProvRetornoCliente = registroBase.GravarProvRetornoCliente;
            this.IniciativaContatoReceptivo = registroBase.IniciativaContatoReceptivo;
            this.UsuarioIntegTerceiros = registroBase.UsuarioIntegTerceiros;
            this.DepartamentoIntegTerceiros = registroBase.DepartamentoIntegTerceiros;
            // The IntegTerceiros quartet names its sub-type SubTipoContatoIntegTer, with a shorter
            // suffix than the other three. A search for IntegTerceiros alone misses it.
            this.OrigemTrafegoIntegTerceiros = registroBase.OrigemTrafegoIntegTerceiros;
            this.TipoContatoIntegTerceiros = registroBase.TipoContatoIntegTerceiros;
            this.FormaContatoIntegTerceiros = registroBase.FormaContatoIntegTerceiros;
            this.SubTipoContatoIntegTer = registroBase.SubTipoContatoIntegTer;
            // EnvAlertaEntVeic, EnvAlertaRespEntrega, DiasAlertaEntVeic, UsuAlertaEntVeic and
            // DtaUltNotEnt are copied twice, in the same order. The first set ends in N and the
            // second in D.
            this.EnvAlertaEntVeicN = registroBase.EnvAlertaEntVeicN;
            this.EnvAlertaRespEntregaN = registroBase.EnvAlertaRespEntregaN;
            this.DiasAlertaEntVeicN = registroBase.DiasAlertaEntVeicN;
            this.UsuAlertaEntVeicN = registroBase.UsuAlertaEntVeicN;
            this.DtaUltNotEntN = registroBase.DtaUltNotEntN;
            this.EnvAlertaEntVeicD = registroBase.EnvAlertaEntVeicD;
            this.EnvAlertaRespEntregaD = registroBase.EnvAlertaRespEntregaD;
            this.DiasAlertaEntVeicD = registroBase.DiasAlertaEntVeicD;
            this.UsuAlertaEntVeicD = registroBase.UsuAlertaEntVeicD;
            this.DtaUltNotEntD = registroBase.DtaUltNotEntD;
            // The Revisao set has three values: InicioEnvioSmsRevisao, QtdEnvioSmsRevisao and
            // IntervaloDiasSmsRevisao. The Recall set that follows has only the Qtd and Intervalo
            // pair.
            this.InicioEnvioSmsRevisao = registroBase.InicioEnvioSmsRevisao;
            this.QtdEnvioSmsRevisao = registroBase.QtdEnvioSmsRevisao;
            this.IntervaloDiasSmsRevisao = registroBase.IntervaloDiasSmsRevisao;
            this.QtdEnvioSmsRecall = registroBase.QtdEnvioSmsRecall;
            // Last assignment. The constructor checks nothing, so null, empty or out-of-range
            // values in registroBase reach the update object unchanged.
            this.IntervaloDiasSmsRecall = registroBase.IntervaloDiasSmsRecall;
        }
    }
}
