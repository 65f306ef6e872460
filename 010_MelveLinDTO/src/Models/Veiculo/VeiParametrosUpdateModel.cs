/*
 * Defines the data shapes for updating a vehicle parameter record. There are four: an update model
 * that merges an identifying record with a record of new values, a request wrapper that carries
 * those two records plus a user number, a class of boolean flags, and a small request holding
 * three Vmotors values. The wrapper's two record properties have exactly the parameter types of
 * the update model's constructor, in the same order, so they can be handed straight to it. The
 * constructor keeps the identifying Empresa and Revenda as OriginalEmpresa and OriginalRevenda and
 * copies every other value from the new-values record. The types share no state; each instance
 * only holds property values. The data-annotation attributes take effect only when a validator is
 * run over an instance.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Carries a full set of parameter values together with the key values of the record being
    /// replaced. Because it derives from VeiParametroGeralModel, it exposes every property of that
    /// model plus the two Original properties, so one object describes both which record to change
    /// and what to change it to.
    /// </summary>
    public class VeiParametroUpdateModel : VeiParametroGeralModel
    {
        /// <summary>
        /// An int always holds a value, so the attribute check rests on Range. The value 0, which
        /// an unset int keeps, fails it, as does 100000, while 1 and 99999 pass.
        /// </summary>
        [Required(ErrorMessage = "OriginalEmpresa é obrigatório")]
        [Range(1, 99999, ErrorMessage = "OriginalEmpresa deve ter entre 1 e 99999 caracteres")]
        public int OriginalEmpresa { get; set; }
        /// <summary>
        /// Same rule as OriginalEmpresa: the value must lie in 1..99999, so an unset 0 fails
        /// validation. The constructor fills this pair only from the identifying record, never from
        /// the new-values record.
        /// </summary>
        [Required(ErrorMessage = "OriginalRevenda é obrigatório")]
        [Range(1, 99999, ErrorMessage = "OriginalRevenda deve ter entre 1 e 99999 caracteres")]
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Builds the model from two records: registroBase supplies every value to be written, and
        /// registroOriginal supplies only its Empresa and Revenda. Both arguments are dereferenced
        /// without a null check, so a null for either throws NullReferenceException before the
        /// object is returned. The parameterless constructor of VeiParametroGeralModel runs first,
        /// and the assignments below then overwrite what it leaves. Declaring this constructor
        /// means the class has no parameterless one, so an instance can only be made from two
        /// existing records.
        /// </summary>
        public VeiParametroUpdateModel(VeiParametroGeralModel registroBase, VeiParametroBaseModel registroOriginal)
        {
            // Old and new keys are set side by side so the model can hold two different pairs. For
            // example, registroOriginal with Empresa 1, Revenda 2 and registroBase with Empresa 1,
            // Revenda 5 give OriginalEmpresa 1, Empresa 1, OriginalRevenda 2, Revenda 5. No other
            // property of registroOriginal is read.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            // From here on each line is a plain assignment from the same-named property of
            // registroBase, with no check or transformation except the fallback further down. The
            // copy is shallow: value types are duplicated, while any reference-typed property ends
            // up pointing at the same object as in registroBase. A property added to
            // VeiParametroGeralModel is not taken from registroBase unless it gets its own line in
            // this list; otherwise it keeps whatever the base constructor left.
            UbPadrao = registroBase.UbPadrao;
            UfPadrao = registroBase.UfPadrao;
            ImprimeValorOpcionais = registroBase.ImprimeValorOpcionais;
            ImprimeValorOpcionaisRel = registroBase.ImprimeValorOpcionaisRel;
            ImprimeDescricaoOpcionais = registroBase.ImprimeDescricaoOpcionais;
            ImprimeCodigoOpcionais = registroBase.ImprimeCodigoOpcionais;
            ValVeiculoCR = registroBase.ValVeiculoCR;
            OrdemClassificacao = registroBase.OrdemClassificacao;
            PropostaVeiReservado = registroBase.PropostaVeiReservado;
            VinculaFinanceiro = registroBase.VinculaFinanceiro;
            FinanceiroEntrega = registroBase.FinanceiroEntrega;
            ReservaNegociacao = registroBase.ReservaNegociacao;
            TempoMaximoReserva = registroBase.TempoMaximoReserva;
            DtaCalculoEstoque = registroBase.DtaCalculoEstoque;
            PrefixoNovo = registroBase.PrefixoNovo;
            NumeroUsado = registroBase.NumeroUsado;
            PrefixoUsado = registroBase.PrefixoUsado;
            NumeroNovo = registroBase.NumeroNovo;
            TipoContato = registroBase.TipoContato;
            SubTipoContato = registroBase.SubTipoContato;
            FormaContato = registroBase.FormaContato;
            OrigemTrafego = registroBase.OrigemTrafego;
            ImprimeInfoCompl = registroBase.ImprimeInfoCompl;
            TipoTransacao = registroBase.TipoTransacao;
            Departamento = registroBase.Departamento;
            ViaTransporte = registroBase.ViaTransporte;
            Fornecedor = registroBase.Fornecedor;
            Situacao = registroBase.Situacao;
            Categoria = registroBase.Categoria;
            TipoComercializacao = registroBase.TipoComercializacao;
            TributaVeiculo = registroBase.TributaVeiculo;
            TributaFrete = registroBase.TributaFrete;
            TributaSeguro = registroBase.TributaSeguro;
            IntegraOsInterna = registroBase.IntegraOsInterna;
            TributaOpcionais = registroBase.TributaOpcionais;
            CodfiscalOperacao = registroBase.CodfiscalOperacao;
            Despesa = registroBase.Despesa;
            SituacaoAuxiliar = registroBase.SituacaoAuxiliar;
            CategoriaOs = registroBase.CategoriaOs;
            Fonte = registroBase.Fonte;
            BloqAtendOutroUsuario = registroBase.BloqAtendOutroUsuario;
            BloqVeiculoNegociacao = registroBase.BloqVeiculoNegociacao;
            FiObrigatorio = registroBase.FiObrigatorio;
            CondicaoFinanciamento = registroBase.CondicaoFinanciamento;
            PerResultadoFinal = registroBase.PerResultadoFinal;
            PerQuantidadeAtingida = registroBase.PerQuantidadeAtingida;
            PerValorAtingido = registroBase.PerValorAtingido;
            PerQualitativo = registroBase.PerQualitativo;
            MinimoNovosEWeb = registroBase.MinimoNovosEWeb;
            MinimoUsados = registroBase.MinimoUsados;
            DespesasAdmNovos = registroBase.DespesasAdmNovos;
            DespesasAdmUsados = registroBase.DespesasAdmUsados;
            PerComissaoWeb = registroBase.PerComissaoWeb;
            DtaUltCalcCusto = registroBase.DtaUltCalcCusto;
            TipoTransacaoVenda = registroBase.TipoTransacaoVenda;
            DtaUltimaAgenda = registroBase.DtaUltimaAgenda;
            ImprimeBonusNf = registroBase.ImprimeBonusNf;
            ConcederDescBonus = registroBase.ConcederDescBonus;
            DepartamentoUsado = registroBase.DepartamentoUsado;
            CategoriaUsado = registroBase.CategoriaUsado;
            FormulaUsado = registroBase.FormulaUsado;
            FonteUsado = registroBase.FonteUsado;
            TipoComercializacaoUsado = registroBase.TipoComercializacaoUsado;
            MotivoUsado = registroBase.MotivoUsado;
            ObservacaoProposta = registroBase.ObservacaoProposta;
            InteresseObrigatorio = registroBase.InteresseObrigatorio;
            ImprimeHoraProposta = registroBase.ImprimeHoraProposta;
            QueChecklist = registroBase.QueChecklist;
            FinanceiroPortaria = registroBase.FinanceiroPortaria;
            Conta = registroBase.Conta;
            FaturamentoLeasing = registroBase.FaturamentoLeasing;
            UtilizaWebmotors = registroBase.UtilizaWebmotors;
            ContaRetornoTac = registroBase.ContaRetornoTac;
            ContaRetornoPlus = registroBase.ContaRetornoPlus;
            ContaRetornoSeguro = registroBase.ContaRetornoSeguro;
            ContaRetornoOutros = registroBase.ContaRetornoOutros;
            AvaliacaoObrigatoria = registroBase.AvaliacaoObrigatoria;
            GerarAgendaEntrega = registroBase.GerarAgendaEntrega;
            PrazoEntregaVeiculo = registroBase.PrazoEntregaVeiculo;
            QtdEntregaDia = registroBase.QtdEntregaDia;
            DtaLimiteVerProposta = registroBase.DtaLimiteVerProposta;
            RecebeNotaVeicnv = registroBase.RecebeNotaVeicnv;
            SituacaoVd = registroBase.SituacaoVd;
            PedidoObrigatorio = registroBase.PedidoObrigatorio;
            SituacaoReceberveic = registroBase.SituacaoReceberveic;
            AtualizaCusto = registroBase.AtualizaCusto;
            AgendaEntregaMultiEmp = registroBase.AgendaEntregaMultiEmp;
            KmMediaProposta = registroBase.KmMediaProposta;
            TransacaoSemAvaliacao = registroBase.TransacaoSemAvaliacao;
            ContaRetornoBonus = registroBase.ContaRetornoBonus;
            TipoRetornoCortesia = registroBase.TipoRetornoCortesia;
            ClienteBonus = registroBase.ClienteBonus;
            TempoMaximoReservaPedido = registroBase.TempoMaximoReservaPedido;
            RevendaGravarAgenda = registroBase.RevendaGravarAgenda;
            BicmsVusadoDiferente = registroBase.BicmsVusadoDiferente;
            TipoRetornoAcessorios = registroBase.TipoRetornoAcessorios;
            EmiteObsCorvenint = registroBase.EmiteObsCorvenint;
            DtaLimiteGarantia = registroBase.DtaLimiteGarantia;
            HabilitarCheckAprovFin = registroBase.HabilitarCheckAprovFin;
            PesquisaTestDrive = registroBase.PesquisaTestDrive;
            ListaPadraoEntrega = registroBase.ListaPadraoEntrega;
            InventarioPersonalizado = registroBase.InventarioPersonalizado;
            AvisarInteresseAberto = registroBase.AvisarInteresseAberto;
            HorarioTestdrive = registroBase.HorarioTestdrive;
            HorarioTestdriveSabado = registroBase.HorarioTestdriveSabado;
            ObrigarNotificacao = registroBase.ObrigarNotificacao;
            ObrigaAprovSaidaveic = registroBase.ObrigaAprovSaidaveic;
            BpiscofinsVusadoDiferente = registroBase.BpiscofinsVusadoDiferente;
            TextoNfe = registroBase.TextoNfe;
            ValidaValveiculoPrecoMinimo = registroBase.ValidaValveiculoPrecoMinimo;
            MotivoNovo = registroBase.MotivoNovo;
            OtimizaProcesso = registroBase.OtimizaProcesso;
            LugarLeasing = registroBase.LugarLeasing;
            BloqSaidaPropostaAprovada = registroBase.BloqSaidaPropostaAprovada;
            DespesaNotaDespesa = registroBase.DespesaNotaDespesa;
            RegistrarInteresseTestdrive = registroBase.RegistrarInteresseTestdrive;
            PreencherPesquisaTestdrive = registroBase.PreencherPesquisaTestdrive;
            UsaPropostaDocumento = registroBase.UsaPropostaDocumento;
            DocProposta = registroBase.DocProposta;
            TipoTransacaoVendaUsado = registroBase.TipoTransacaoVendaUsado;
            FichaCadastralPf = registroBase.FichaCadastralPf;
            FichaCadastralPj = registroBase.FichaCadastralPj;
            UtilizaPrecoPacote = registroBase.UtilizaPrecoPacote;
            UtilizaPrecoEdicao = registroBase.UtilizaPrecoEdicao;
            TransacaoInterna = registroBase.TransacaoInterna;
            ChaveFib = registroBase.ChaveFib;
            LojaFib = registroBase.LojaFib;
            ContaRetornoPlusMeta = registroBase.ContaRetornoPlusMeta;
            CondicaoEntradaEspecie = registroBase.CondicaoEntradaEspecie;
            CondicaoEntradaUsado = registroBase.CondicaoEntradaUsado;
            CondicaoTroco = registroBase.CondicaoTroco;
            MostrarContAbertos = registroBase.MostrarContAbertos;
            BloqueiaAgendaEntrOsInt = registroBase.BloqueiaAgendaEntrOsInt;
            BloqueiaAgendaEntrOsExt = registroBase.BloqueiaAgendaEntrOsExt;
            BloqueiaAgendaEntrOsRev = registroBase.BloqueiaAgendaEntrOsRev;
            BloqueiaAgendaEntrOsGar = registroBase.BloqueiaAgendaEntrOsGar;
            ConsClienteSaidaDemo = registroBase.ConsClienteSaidaDemo;
            UrlFib = registroBase.UrlFib;
            MinimoHorasAgendamento = registroBase.MinimoHorasAgendamento;
            BloquearAlteracaoProposta = registroBase.BloquearAlteracaoProposta;
            TipoTransacaoDevDemo = registroBase.TipoTransacaoDevDemo;
            KmMediaAgenda = registroBase.KmMediaAgenda;
            UsaAvaliacaoDocumento = registroBase.UsaAvaliacaoDocumento;
            DocAvaliacao = registroBase.DocAvaliacao;
            ObrigarTituloOrigem = registroBase.ObrigarTituloOrigem;
            TempoAnalise = registroBase.TempoAnalise;
            ChaveParceiro2process = registroBase.ChaveParceiro2process;
            TransacaoAprovSaidaveic = registroBase.TransacaoAprovSaidaveic;
            QtdePropostas = registroBase.QtdePropostas;
            ConsultarRetornoFin = registroBase.ConsultarRetornoFin;
            AreaAtuacao = registroBase.AreaAtuacao;
            ObrigarWebmotorsAvaliacao = registroBase.ObrigarWebmotorsAvaliacao;
            ConsiderarFinalSemana = registroBase.ConsiderarFinalSemana;
            DifAvaliacaoEntrada = registroBase.DifAvaliacaoEntrada;
            DifAvaliacaoSaida = registroBase.DifAvaliacaoSaida;
            VincularModeloacess = registroBase.VincularModeloacess;
            DeptoVendedorProposta = registroBase.DeptoVendedorProposta;
            CodPropostaEspecial = registroBase.CodPropostaEspecial;
            ObrigarFotoConsultaMultas = registroBase.ObrigarFotoConsultaMultas;
            DescveiculoModelo = registroBase.DescveiculoModelo;
            DescveiculoPretendido = registroBase.DescveiculoPretendido;
            ContaRetornoRebate = registroBase.ContaRetornoRebate;
            PerFaturamento = registroBase.PerFaturamento;
            ListaPadraoProposta = registroBase.ListaPadraoProposta;
            ObrigarOpcionalAval = registroBase.ObrigarOpcionalAval;
            ExcluirAgendaEntrega = registroBase.ExcluirAgendaEntrega;
            ValidaOrigemNotaDespesa = registroBase.ValidaOrigemNotaDespesa;
            UsaPctBasePiscofinsVeiculo = registroBase.UsaPctBasePiscofinsVeiculo;
            DiasAnaliseAvaliacoes = registroBase.DiasAnaliseAvaliacoes;
            BloqAvalVeicJaAvaliados = registroBase.BloqAvalVeicJaAvaliados;
            DiasCalAutDataAvaliacao = registroBase.DiasCalAutDataAvaliacao;
            ImpDtaPrevProposta = registroBase.ImpDtaPrevProposta;
            ObservacaoProposta1 = registroBase.ObservacaoProposta1;
            CongelarValoresProposta = registroBase.CongelarValoresProposta;
            BloqEntregaDomingoFeriado = registroBase.BloqEntregaDomingoFeriado;
            UtilizaIntegracaoVmotors = registroBase.UtilizaIntegracaoVmotors;
            // These three values have same-named properties on TestarAuthVMotorsRequest, which
            // carries them without a full parameter record.
            WebVmotorsApi = registroBase.WebVmotorsApi;
            AcessoVmotors = registroBase.AcessoVmotors;
            ChaveVmotors = registroBase.ChaveVmotors;
            CondPagtoIcmsSt = registroBase.CondPagtoIcmsSt;
            DiasCondPagtoIcmsSt = registroBase.DiasCondPagtoIcmsSt;
            CopiarDespesas = registroBase.CopiarDespesas;
            ImprimeLinhaDesconto = registroBase.ImprimeLinhaDesconto;
            ObrigarDtaGarantiaUsado = registroBase.ObrigarDtaGarantiaUsado;
            ImprimeImagensAvaliacao = registroBase.ImprimeImagensAvaliacao;
            HabilitarNfemitidaFi = registroBase.HabilitarNfemitidaFi;
            ImprimeOpcionaisProposta = registroBase.ImprimeOpcionaisProposta;
            ObservacaoFormacao = registroBase.ObservacaoFormacao;
            CalculoTributos = registroBase.CalculoTributos;
            TituloPropostaAberta = registroBase.TituloPropostaAberta;
            TituloPropostaAprovada = registroBase.TituloPropostaAprovada;
            BuscaDespesaEmpresas = registroBase.BuscaDespesaEmpresas;
            DesCondicaoPadraoNfe = registroBase.DesCondicaoPadraoNfe;
            UtilizaValPedClienteAval = registroBase.UtilizaValPedClienteAval;
            AlterarValAvaliacaoProposta = registroBase.AlterarValAvaliacaoProposta;
            VinculaPropostaQuitada = registroBase.VinculaPropostaQuitada;
            DirPastaAnexos = registroBase.DirPastaAnexos;
            BloqPropostaVeicMaisNovo = registroBase.BloqPropostaVeicMaisNovo;
            ObrigaNcmRecebVenda = registroBase.ObrigaNcmRecebVenda;
            BloqEnvAprovGerProspec = registroBase.BloqEnvAprovGerProspec;
            BloqEnvAprovGerListaNegra = registroBase.BloqEnvAprovGerListaNegra;
            DeptoNfEntradaTransfVn = registroBase.DeptoNfEntradaTransfVn;
            DeptoNfEntradaTransfVu = registroBase.DeptoNfEntradaTransfVu;
            BloquearNfEntradaTransf = registroBase.BloquearNfEntradaTransf;
            TipoTransacaoEntrTransfVn = registroBase.TipoTransacaoEntrTransfVn;
            TipoTransacaoEntrTransfVu = registroBase.TipoTransacaoEntrTransfVu;
            BloquearDtaEntrada = registroBase.BloquearDtaEntrada;
            BloqAvalicaoDuplicada = registroBase.BloqAvalicaoDuplicada;
            ObrigarVendaPerdida = registroBase.ObrigarVendaPerdida;
            ConsisteBaseIcms = registroBase.ConsisteBaseIcms;
            ObrigaServPeriodico = registroBase.ObrigaServPeriodico;
            DirPastaDocVinculado = registroBase.DirPastaDocVinculado;
            BicmsVusadoDiferForaUf = registroBase.BicmsVusadoDiferForaUf;
            BloqOpcFsPropAberta = registroBase.BloqOpcFsPropAberta;
            BloqOpcFsPropPendente = registroBase.BloqOpcFsPropPendente;
            BloqOpcFsPropAprovgeren = registroBase.BloqOpcFsPropAprovgeren;
            BloqOpcFsPropAprovfinan = registroBase.BloqOpcFsPropAprovfinan;
            BloqOpcFsPropNfemitida = registroBase.BloqOpcFsPropNfemitida;
            BloqOpcFsPropCancelada = registroBase.BloqOpcFsPropCancelada;
            BloqOpcFsPropEncerrada = registroBase.BloqOpcFsPropEncerrada;
            TipoContatoCvd = registroBase.TipoContatoCvd;
            SubTipoContatoCvd = registroBase.SubTipoContatoCvd;
            FormaContatoCvd = registroBase.FormaContatoCvd;
            OrigemTrafegoCvd = registroBase.OrigemTrafegoCvd;
            TipoTransacaoCvd = registroBase.TipoTransacaoCvd;
            TributaCvd = registroBase.TributaCvd;
            CodfiscalOperacaoCvd = registroBase.CodfiscalOperacaoCvd;
            ClienteCvd = registroBase.ClienteCvd;
            DesIntermediacaoCvd = registroBase.DesIntermediacaoCvd;
            EnviarTodasVendasFib = registroBase.EnviarTodasVendasFib;
            SobreporObservacoesFib = registroBase.SobreporObservacoesFib;
            ImportarAgregadosFib = registroBase.ImportarAgregadosFib;
            SobreporCondpagtoFib = registroBase.SobreporCondpagtoFib;
            AlterarAgregadosFib = registroBase.AlterarAgregadosFib;
            AlterarReceitasFib = registroBase.AlterarReceitasFib;
            ContaRetornoCortesia = registroBase.ContaRetornoCortesia;
            SituacaoFabricaVd = registroBase.SituacaoFabricaVd;
            ObsPadraoAssinatura = registroBase.ObsPadraoAssinatura;
            ObrigarVlrvendaAval = registroBase.ObrigarVlrvendaAval;
            AtualizaCusteioHistorico = registroBase.AtualizaCusteioHistorico;
            FaturamentoCdc = registroBase.FaturamentoCdc;
            SituacaoBloqueio = registroBase.SituacaoBloqueio;
            ObservacaoPortaria = registroBase.ObservacaoPortaria;
            BloqVendaSemNfUsado = registroBase.BloqVendaSemNfUsado;
            BloqVerificaIcmsRetido = registroBase.BloqVerificaIcmsRetido;
            BaixarAdiantamentoVd = registroBase.BaixarAdiantamentoVd;
            AtualizarCestCadveic = registroBase.AtualizarCestCadveic;
            TipoTransacaoSaidaTransfVn = registroBase.TipoTransacaoSaidaTransfVn;
            TipoTransacaoSaidaTransfVu = registroBase.TipoTransacaoSaidaTransfVu;
            RecTransfOutraRevenda = registroBase.RecTransfOutraRevenda;
            FazTransfOutraRevenda = registroBase.FazTransfOutraRevenda;
            CondicaoEntradaTranVn = registroBase.CondicaoEntradaTranVn;
            CondicaoEntradaTranVu = registroBase.CondicaoEntradaTranVu;
            CondicaoSaidaTranVn = registroBase.CondicaoSaidaTranVn;
            CondicaoSaidaTranVu = registroBase.CondicaoSaidaTranVu;
            FonteTransferencia = registroBase.FonteTransferencia;
            MotivoTransferencia = registroBase.MotivoTransferencia;
            TipoTranAutoObrigatoria = registroBase.TipoTranAutoObrigatoria;
            BloquearDtaDocumento = registroBase.BloquearDtaDocumento;
            UsaIntegracaoAvonale = registroBase.UsaIntegracaoAvonale;
            UrlAvonale = registroBase.UrlAvonale;
            UrlWsAvonale = registroBase.UrlWsAvonale;
            BloqVendadiretaSemBoleto = registroBase.BloqVendadiretaSemBoleto;
            AgendaAutoNovoUsado = registroBase.AgendaAutoNovoUsado;
            CodFinanceiraBancovw = registroBase.CodFinanceiraBancovw;
            CodRegionalBancovw = registroBase.CodRegionalBancovw;
            AgendaAutoVendaDireta = registroBase.AgendaAutoVendaDireta;
            AgendaAutoFrotista = registroBase.AgendaAutoFrotista;
            AgendaAutoNormal = registroBase.AgendaAutoNormal;
            ObrigaObservacaoPortaria = registroBase.ObrigaObservacaoPortaria;
            AvonaleFinIntObrigatorio = registroBase.AvonaleFinIntObrigatorio;
            AvonaleFinExtObrigatorio = registroBase.AvonaleFinExtObrigatorio;
            AvonaleAvistaObrigatorio = registroBase.AvonaleAvistaObrigatorio;
            ContaRetornoTaxaCartao = registroBase.ContaRetornoTaxaCartao;
            DevolverPropostaComTitulos = registroBase.DevolverPropostaComTitulos;
            UtilizaModalidade = registroBase.UtilizaModalidade;
            ObservacaoProposta2 = registroBase.ObservacaoProposta2;
            NFinacimentosConsc = registroBase.NFinacimentosConsc;
            DnRecebimentoVeiculo = registroBase.DnRecebimentoVeiculo;
            BloqCondicaoPagamentoIcmsst = registroBase.BloqCondicaoPagamentoIcmsst;
            AutorizaTitulosPortaria = registroBase.AutorizaTitulosPortaria;
            ListarApenasCRPortaria = registroBase.ListarApenasCRPortaria;
            UsaPrecoRevendaVd = registroBase.UsaPrecoRevendaVd;
            SituacaoFabricaBd = registroBase.SituacaoFabricaBd;
            PerMinimoAcessorios = registroBase.PerMinimoAcessorios;
            PerMinimoAcessoriosComissao = registroBase.PerMinimoAcessoriosComissao;
            CondPgtoAcessorios = registroBase.CondPgtoAcessorios;
            ConsolidaCampos = registroBase.ConsolidaCampos;
            DesconsiderarAprVdPortaria = registroBase.DesconsiderarAprVdPortaria;
            TamanhoFonteObsProposta = registroBase.TamanhoFonteObsProposta;
            NfVeiUsadoAndamento = registroBase.NfVeiUsadoAndamento;
            ObservacaoNfRennotia = registroBase.ObservacaoNfRennotia;
            UtilizaPreReserva = registroBase.UtilizaPreReserva;
            PrazoUtilReserva = registroBase.PrazoUtilReserva;
            TemIcmsDesoneradoVu = registroBase.TemIcmsDesoneradoVu;
            MotivoDesoneracao = registroBase.MotivoDesoneracao;
            AtualizarCondpagtoFib = registroBase.AtualizarCondpagtoFib;
            TransacaoLeasingForaUf = registroBase.TransacaoLeasingForaUf;
            JornadaResIni = registroBase.JornadaResIni;
            JornadaResFim = registroBase.JornadaResFim;
            JornadaResSabIni = registroBase.JornadaResSabIni;
            JornadaResSabFim = registroBase.JornadaResSabFim;
            ReservaProcessos = registroBase.ReservaProcessos;
            ReservaProcessosFinanceiro = registroBase.ReservaProcessosFinanceiro;
            TempoReservaAvaliacao = registroBase.TempoReservaAvaliacao;
            TempoReservaEnvioFi = registroBase.TempoReservaEnvioFi;
            TempoReservaAprovouFi = registroBase.TempoReservaAprovouFi;
            TempoReservaAprovada = registroBase.TempoReservaAprovada;
            TempoReservaFinanceiroF1 = registroBase.TempoReservaFinanceiroF1;
            ValorFinalF1 = registroBase.ValorFinalF1;
            TempoReservaFinanceiroF2 = registroBase.TempoReservaFinanceiroF2;
            ValorFinalF2 = registroBase.ValorFinalF2;
            TempoReservaFinanceiroF3 = registroBase.TempoReservaFinanceiroF3;
            ValorFinalF3 = registroBase.ValorFinalF3;
            TempoReservaFinanceiroF4 = registroBase.TempoReservaFinanceiroF4;
            ValorFinalF4 = registroBase.ValorFinalF4;
            TempoReservaProcessos = registroBase.TempoReservaProcessos;
            AvonaleAltCondicao = registroBase.AvonaleAltCondicao;
            ObrigarLotacao = registroBase.ObrigarLotacao;
            ConfEntAutPortaria = registroBase.ConfEntAutPortaria;
            ApiNegociacaoAtiva = registroBase.ApiNegociacaoAtiva;
            ApiNegociacaoLog = registroBase.ApiNegociacaoLog;
            ApiNegociacaoSecretId = registroBase.ApiNegociacaoSecretId;
            ApiNegociacaoClientId = registroBase.ApiNegociacaoClientId;
            ApiNegociacaoPathlog = registroBase.ApiNegociacaoPathlog;
            ApiNegociacaoUrl = registroBase.ApiNegociacaoUrl;
            DepartamentoVd = registroBase.DepartamentoVd;
            DescAgregadoUtiliza = registroBase.DescAgregadoUtiliza;
            DescAgregadoConPagNovos = registroBase.DescAgregadoConPagNovos;
            DescAgregadoConPagUsados = registroBase.DescAgregadoConPagUsados;
            DescAgregadoFi = registroBase.DescAgregadoFi;
            AvonaleAltAvaliacao = registroBase.AvonaleAltAvaliacao;
            BloqImpNotaTransfPorXML = registroBase.BloqImpNotaTransfPorXML;
            PermiteCadastros = registroBase.PermiteCadastros;
            // The only assignment with a fallback. The ?? operator means the source property is
            // nullable, and when registroBase leaves it null the model stores 'N' instead. Any
            // non-null character, such as 'S', is copied unchanged. Every other property in this
            // list passes a null through as it is.
            EncerrarPropostaRennotia = registroBase.EncerrarPropostaRennotia ?? 'N';
            MotivoCanProRennotia = registroBase.MotivoCanProRennotia;
            DepartamentoNovo = registroBase.DepartamentoNovo;
            DepartamentoVeiUsado = registroBase.DepartamentoVeiUsado;
            DescricaoIncondicional = registroBase.DescricaoIncondicional;
            DtaInventarioVeiculo = registroBase.DtaInventarioVeiculo;
        }
    }

    /// <summary>
    /// Shape of an update request: the new values, the record that identifies what to update, and
    /// the number of the user making the change. NovosDadosRegistro and IdentificadorRegistro match
    /// the first and second parameter types of the VeiParametroUpdateModel constructor, so they can
    /// be passed to it in that order.
    /// </summary>
    public class VeiParametroEstruturaUpdateModel
    {
        /// <summary>
        /// Carries no validation attribute, so it can still be null after attribute validation
        /// passes. It has to be checked before being handed to the VeiParametroUpdateModel
        /// constructor, which reads it without a check.
        /// </summary>
        public VeiParametroGeralModel NovosDadosRegistro { get; set; }
        /// <summary>
        /// The update constructor reads only the Empresa and Revenda of this record. Like
        /// NovosDadosRegistro, it can be null and needs a check first.
        /// </summary>
        public VeiParametroBaseModel IdentificadorRegistro { get; set; }
        /// <summary>
        /// As with the Original keys, the int always has a value, so Range does the work: 1 through
        /// 100 pass, while 0, the unset value, and 101 fail.
        /// </summary>
        [Required(ErrorMessage = "Usuario é obrigatório")]
        [Range(1, 100, ErrorMessage = "Usuario deve ter entre 1 e 100 caracteres")]
        public int Usuario { get; set; }

    }

    /// <summary>
    /// A flat set of switches with no behaviour of its own. Every bool starts false, so a flag a
    /// caller never sets reads as false; the only non-bool member, NomeComboBoxFinanceira, starts
    /// null.
    /// </summary>
    public class InputVisiveisVeiParametrosModel
    {
        /// <summary>
        /// The flags are independent: nothing in this class ties one to another, so setting
        /// AbaFIPlus, for instance, leaves AbaFIBrasil and AbaFIAvonale as they were.
        /// </summary>
        public bool AbaFIPlus { get; set; } = false;
        public bool AbaFIBrasil { get; set; } = false;
        public bool AbaFIAvonale { get; set; } = false;
        public bool AbaSaidasInternas { get; set; } = false;
        public bool SituacaoVendaDireta { get; set; } = false;
        public bool BancoDigitalVWCodigoRegional { get; set; } = false;
        public bool BancoDigitalVWFinanceira { get; set; } = false;
        public bool SituacaoBestDrive { get; set; } = false;
        public bool RecebimentoVeiculos { get; set; } = false;
        /// <summary>
        /// Unlike the flags around it, this holds text and has no initializer, so it is null until
        /// assigned; a consumer that reads it has to allow for null.
        /// </summary>
        public string NomeComboBoxFinanceira { get; set; }
        public bool ObservacaoNotasFiscaisMercedesBenz { get; set; } = false;
        public bool ConfEntregaComAutorizacaoPortaria { get; set; } = false;
        public bool ListaFormularioVW { get; set; } = false;
        /// <summary>
        /// Visibility only. The stored EncerrarPropostaRennotia value lives on the parameter model and
        /// defaults to 'N' in the update constructor; this flag does not change it.
        /// </summary>
        public bool EncerrarPropostaRennotia { get; set; } = false;
        /// <summary>
        /// False unless set, like the other flags. Nothing in this class links it to the
        /// DescricaoIncondicional value that the update constructor copies.
        /// </summary>
        public bool MarcaValidaDescIncondicional { get; set; } = false;
    }

    /// <summary>
    /// Groups the three values AcessoVmotors, ChaveVmotors and WebVmotorsApi, the same names as
    /// properties copied in the update constructor, so they can be sent on their own without a
    /// whole parameter record. None has a validation attribute, so each may be null or empty when
    /// it arrives.
    /// </summary>
    public class TestarAuthVMotorsRequest
    {
        public string AcessoVmotors { get; set; }
        public string ChaveVmotors { get; set; }
        /// <summary>
        /// Held as a plain string like the other two; nothing here parses it or checks its format.
        /// </summary>
        public string WebVmotorsApi { get; set; }
    }
}
