/*
 * Reads one customer row from the FAT_CLIENTE table and turns it into a FatClienteModel that
 * carries a single working address. The constructors build helper modules around the database
 * context inherited from BaseModulo, and hand that same context object to the two person helpers.
 * Two SQL properties hold fixed query text: a full column list and a where template. GetFatCliente
 * joins them with the customer code and runs the query through DbContext, either inside the
 * caller's transaction or without one. It then fills a default for one flag and copies either the
 * delivery or the billing address columns into the generic address fields. The Movimentos table
 * pairs FAT_CLIENTE child table names with Portuguese labels.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog;
using MelveLin.Utils;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context-taking constructor with null, so this instance gets whatever
        /// BaseModulo does with a null context, and the helpers below are built from that result.
        /// </summary>
        public FatClienteModulo() : this(null) { }
        /// <summary>
        /// The base constructor runs before this body, so the DbContext property already holds its
        /// value when the helper modules below read it.
        /// </summary>
        public FatClienteModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Created with no arguments, as a new instance for each FatClienteModulo rather than
            // one shared across modules.
            FuncoesGerais = new FuncoesGerais();
            // Receives the DbContext property as set by the base constructor, not the raw
            // argument, so this helper is given the same context object that GetFatCliente queries
            // through.
            PessoaJuridicaModulo = new FatPessoaJuridicaModulo(DbContext);
            // Given the same context object as the line above, so both person helpers and this
            // module are handed one context reference at construction time.
            PessoaFisicaModulo = new FatPessoaFisicaModulo(DbContext);
            // Takes no context argument, unlike the two person helpers above.
            ReshopModulo = new GerReshopModulo();
        }

        /// <summary>
        /// A plain field rather than a property, and null on each new instance until something
        /// assigns it.
        /// </summary>
        private string Marca;

        /// <summary>
        /// The four helper properties are private and have private setters, so only this class can
        /// replace them. The constructor assigns each of them before any instance method can run,
        /// so they are not null after construction.
        /// </summary>
        private FuncoesGerais FuncoesGerais { get; set; }
        private FatPessoaJuridicaModulo PessoaJuridicaModulo { get; set; }
        private FatPessoaFisicaModulo PessoaFisicaModulo { get; set; }
        private GerReshopModulo ReshopModulo { get; set; }

        /// <summary>
        /// Keys are table names, twenty of them FAT_CLIENTE_ child tables plus
        /// FAT_TRANSPORTADORA_CIDADE, twenty-one pairs in all, each with a Portuguese label. The
        /// default string comparer is ordinal and case-sensitive, so a lookup with a lower-case
        /// name finds nothing. The collection initializer calls Add, so a repeated key would throw
        /// when the module is constructed. readonly fixes only the reference; entries can still be
        /// added or removed at run time.
        /// </summary>
        private readonly Dictionary<string, string> Movimentos = new Dictionary<string, string>()
        {
            { "FAT_CLIENTE_BANCO", "Cadastro de bancos" },
            { "FAT_CLIENTE_BENS", "Cadastro de bens" },
            { "FAT_CLIENTE_CONCORRENTE", "Cadastro de concorrente" },
            { "FAT_CLIENTE_CONSORCIO", "Cadastro de consórcio" },
            { "FAT_CLIENTE_CONTATO", "Cadastro de contato" },
            { "FAT_CLIENTE_DEPENDENTE", "Cadastro de dependente" },
            { "FAT_CLIENTE_EMAIL", "Cadastro de email" },
            { "FAT_CLIENTE_ENDERECO", "Cadastro de endereço" },
            { "FAT_CLIENTE_EVENTOS", "Cadastro de eventos" },
            { "FAT_CLIENTE_HISTORICO", "Cadastro de histórico" },
            { "FAT_CLIENTE_INVESTIMENTO", "Cadastro de investimento" },
            { "FAT_CLIENTE_INVESTIMENTO_EQUIP", "Cadastro de investimento/equipamentos" },
            { "FAT_CLIENTE_ORIGEM", "Cadastro de origem" },
            { "FAT_CLIENTE_PAGTO", "Cadastro de condição de pagamentos" },
            { "FAT_CLIENTE_PERIODO_TROCA", "Cadastro de período de troca" },
            { "FAT_CLIENTE_REFERENCIA", "Cadastro de referência" },
            { "FAT_CLIENTE_REGIAO", "Cadastro de região" },
            { "FAT_CLIENTE_SOCIO", "Cadastro de sócio" },
            { "FAT_CLIENTE_VENDEDOR", "Cadastro de vendedor/Cliente" },
            { "FAT_CLIENTE_IMAGEM", "Cadastro de imagens" },
            { "FAT_TRANSPORTADORA_CIDADE", "Transportador" }
        };
        #region SQL

        /// <summary>
        /// Column list for a single-table read of FAT_CLIENTE under the alias FC. It is internal,
        /// so other classes in the same assembly can reuse it and append their own where clause.
        /// </summary>
        internal string SQL_FROM_FATCLIENTE
        {
            // Each column gets an alias in Pascal case; for example, DTA_CADASTRO is returned as
            // DtaCadastro, so the result columns carry those names rather than the table's own.
            // The last column is aliased without the as keyword, which SQL also accepts. The text
            // ends with a space after FC so that an appended clause stays separated. Used on its
            // own, with nothing appended, the query has no filter and returns every row of the
            // table.
            get => @"select FC.CLIENTE as Cliente,
                                                    FC.NOME as Nome,
                                                    FC.FISJUR as Fisjur,
                                                    FC.CLIFOR as Clifor,
                                                    FC.SITUACAO_CREDITO as SituacaoCredito,
                                                    FC.TIPOCLI as Tipocli,
                                                    FC.TIPOVIA_ENTREGA as TipoviaEntrega,
                                                    FC.TIPOVIA_COBRANCA as TipoviaCobranca,
                                                    FC.USUARIO as Usuario,
                                                    FC.CATEGORIA as Categoria,
                                                    FC.PRODUTOR_RURAL as ProdutorRural,
                                                    FC.LOGRADOURO_ENTREGA as LogradouroEntrega,
                                                    FC.COMPLEMENTO_ENTREGA as ComplementoEntrega,
                                                    FC.BAIRRO_ENTREGA as BairroEntrega,
                                                    FC.MUNICIPIO_ENTREGA as MunicipioEntrega,
                                                    FC.UF_ENTREGA as UfEntrega,
                                                    FC.LOGRADOURO_COBRANCA as LogradouroCobranca,
                                                    FC.COMPLEMENTO_COBRANCA as ComplementoCobranca,
                                                    FC.BAIRRO_COBRANCA as BairroCobranca,
                                                    FC.MUNICIPIO_COBRANCA as MunicipioCobranca,
                                                    FC.UF_COBRANCA as UfCobranca,
                                                    FC.ENDERECO_MALA as EnderecoMala,
                                                    FC.ENDERECO_COBRANCA as EnderecoCobranca,
                                                    FC.RAMAL as Ramal,
                                                    FC.SALDO_ANTERIOR_PAGAR as SaldoAnteriorPagar,
                                                    FC.SALDO_ANTERIOR_RECEBER as SaldoAnteriorReceber,
                                                    FC.INFLUENCIA_COMPRA1 as InfluenciaCompra1,
                                                    FC.TELEFONE as Telefone,
                                                    FC.BLOQUEIO_CREDITO as BloqueioCredito,
                                                    FC.CLASSIFICACAO_ABC as ClassificacaoAbc,
                                                    FC.CLASSIFICACAO_ABC_RENNOTIA as ClassificacaoAbcRennotia,
                                                    FC.CONCEITO as Conceito,
                                                    FC.CAIXA_POSTAL as CaixaPostal,
                                                    FC.CELULAR as Celular,
                                                    FC.DTA_CADASTRO as DtaCadastro,
                                                    FC.DTA_MAIOR_FATURA as DtaMaiorFatura,
                                                    FC.DDD_TELEFONE as DDDTelefone,
                                                    FC.DTA_ULTIMO_MOVIMENTO as DtaUltimoMovimento,
                                                    FC.DTA_ULTIMA_FATURA as DtaUltimeFatura,
                                                    FC.E_MAIL_TRABALHO as EMailTrabalho,
                                                    FC.E_MAIL_CASA as EMailCasa,
                                                    FC.FAX as Fax,
                                                    FC.DDD_CELULAR as DDDCelular,
                                                    FC.DEBITOS as Debitos,
                                                    FC.VAL_PRIMEIRA_FATURA as ValPrimeiraFatura,
                                                    FC.DTA_INICIO_ATIVIDADES as DtaInicoAtividades,
                                                    FC.DTA_APROVACAO_CREDITO as DtaAprovacaoCredito,
                                                    FC.DTA_PRIMEIRA_FATURA as DtaPrimeiraFatura,
                                                    FC.VAL_MAIOR_COMPRA as ValMaiorCompra,
                                                    FC.VAL_ULTIMA_COMPRA as ValUltimaCompra,
                                                    FC.VAL_MAIOR_FATURA as ValMaiorFatura,
                                                    FC.FANTASIA as Fantasia,
                                                    FC.VAL_ULTIMA_FATURA as ValUltimaFatura,
                                                    FC.INFLUENCIA_COMPRA2 as InfluenciaCompra2,
                                                    FC.ISENTAR_ISS as IsentarIss,
                                                    FC.LIMITE_CREDITO as LimiteCredito,
                                                    FC.OBSERVACAO as Observacao,
                                                    FC.RECEBE_EMAIL as RecebeEmail,
                                                    FC.RECEBE_MALADIRETA as RecebeMaladireta,
                                                    FC.ORIGEM as Origem,
                                                    FC.CODIGO_CLIENTE_FILIAL as CodigoClienteFilial,
                                                    FC.REGIAO as Regiao,
                                                    FC.PCT_DESCONTO as PctDesconto,
                                                    FC.NUMERO_COBRANCA as NumeroCobranca,
                                                    FC.NUMERO_ENTREGA as NumeroEntrega,
                                                    FC.PRECO_GARANTIA_PECAS as PrecoGrantiaPecas,
                                                    FC.CALCULA_ICMRET_VENDA_DE as CalculaIcmretVendaDe,
                                                    FC.DDD_FAX as DDDFax,
                                                    FC.RAMAL_FAX as RamalFax,
                                                    FC.TIPO_COBRANCA as TipoCobranca,
                                                    FC.AVALISTA as Avalista,
                                                    FC.DTA_ULTIMA_ALTERACAO as DtaUltimaAlteracao,
                                                    FC.TITULO_PREVISAO as TituloPrevisao,
                                                    FC.COD_ATIV_SERVICO_MUNIC as CodAtivServicoMunic,
                                                    FC.COBRA_TAXA as CobraTaxa,
                                                    FC.SEGMENTO as Segmento,
                                                    FC.CLIENTE_ESTRANGEIRO as ClienteEstrangeiro,
                                                    FC.TRANSPORTADORA as Transportadora,
                                                    FC.HORARIO_COLETA as HorarioColeta,
                                                    FC.MAILING as Mailing,
                                                    FC.CODIGO_ORGID as CodigoOrgid,
                                                    FC.CODIGO_TPID as CodigoTpid,
                                                    FC.CODIGO_UNIDADE_OPERACIONAL as CodigoUnidadeOperacional,
                                                    FC.CLIENTE_VIP as ClienteVip,
                                                    FC.USU_INDICOU_VIP as UsuIndicouVip,
                                                    FC.DTA_INDICACAO_VIP as DtaIndicacaoVip,
                                                    FC.DTA_INCLUSAO_ESPECIAL as DtaInclusaoEspecial,
                                                    FC.CLIENTE_SINCRONIZACAO as ClienteSincronizacao,
                                                    FC.ENQUADRADO_NO_SIMPLES as EnquadradoNoSimples,
                                                    FC.NUMERO_TRANSPORTADORA as NumeroTransportadora,
                                                    FC.TRANSP_AEREO as TranspAereo,
                                                    FC.TRANSP_RODOVIARIO as TranspRodoviario,
                                                    FC.TRANSP_MARITIMO as TranspMaritimo,
                                                    FC.RETER_INSS as ReterInss,
                                                    FC.ICMS_COMO_DESCONTO as IcmsComoDesconto,
                                                    FC.SISTEMATICA as Sistematica,
                                                    FC.DTA_CADASTRO_SISTEMATICA as DtaCadastroSistematica,
                                                    FC.DISPONIBILIDADE_CREDITO as DisponibilidadeCredito,
                                                    FC.DISPONIBILIDADE_CREDITO_OUT as DisponibilidadeCreditoOut,
                                                    FC.FP_AVISTA as FpAvista,
                                                    FC.FP_LEASING as FpLeasing,
                                                    FC.FP_CDC as FpCdc,
                                                    FC.FP_FINAME as FpFiname,
                                                    FC.FP_CONSORCIO as FpConsorcio,
                                                    FC.GRAU_DIF_APROV_CRED as GrauDifAprovCred,
                                                    FC.GARANTIA_EST as GarantiaEst,
                                                    FC.CONTRATO_MANUT as ContratoManut,
                                                    FC.OFICINA_PROPRIA as OficinaPropria,
                                                    FC.ESTOQUE_PROPRIO as EstoqueProprio,
                                                    FC.REVISAO as Revisao,
                                                    FC.SEGURO_RENNOTIA as SeguroRennotia,
                                                    FC.SEGURO_OUT as SeguroOut,
                                                    FC.QTD_SEGURADOS as QtdSegurados,
                                                    FC.BOLSAO as Bolsao,
                                                    FC.CODIGO_PAIS as CodigoPais,
                                                    FC.NOME_PAIS as NomePais,
                                                    FC.HOME_PAGE as HomePage,
                                                    FC.DESC_OPERACOES as DescOperacoes,
                                                    FC.DTA_CONFIRMACAO as DtaConfirmacao,
                                                    FC.PECAS_GENUINAS_MB as PecasGenuinasMb,
                                                    FC.RENOV as Renov,
                                                    FC.TREINAMENTO_OPERACAO as TreinamentoOperacao,
                                                    FC.AVALIACAO_ATEND_OFICINA as AvaliacaoAtendOficina,
                                                    FC.ACEITA_CONTATADO as AceitaContatado,
                                                    FC.CLIENTE_FORD as ClienteFord,
                                                    FC.COD_ARI as CodAri,
                                                    FC.COD_ATIV_ECO_ANP as CodAtivEcoAnp,
                                                    FC.COD_INSTALACAO_ANP as CodInstalacaoAnp,
                                                    FC.MIDIA_TV_RENNOTIA as MidiaTvRennotia,
                                                    FC.MIDIA_INTERNET_RENNOTIA as MidiaInternetRennotia,
                                                    FC.MIDIA_REVISTAS_RENNOTIA as MidiaRevistasRennotia,
                                                    FC.MIDIA_JORNAIS_RENNOTIA as MidiaJornaisRennotia,
                                                    FC.MIDIA_RADIO_RENNOTIA as MidiaRadioRennotia,
                                                    FC.MIDIA_OUTROS_RENNOTIA as MidiaOutrosRennotia,
                                                    FC.MIDIA_OUTROS_DESC_RENNOTIA as MidiaOutrosDescRennotia,
                                                    FC.OBS_ENTREVISTA_CONS_RENNOTIA as ObsEntrevistaConsRennotia,
                                                    FC.DTA_ENTREVISTA_CONS_RENNOTIA as DtaEntrevistaConsRennotia,
                                                    FC.EMPRESA_ORIGEM as EmpresaOrigem,
                                                    FC.REVENDA_ORIGEM as RevendaOrigem,
                                                    FC.ENVIADO_H3S as EnviadoH3s,
                                                    FC.GRUPO_CLIENTE as GrupoCliente,
                                                    FC.ACEITA_SMS as AceitaSms,
                                                    FC.PAIS_CELULAR as PaisCelular,
                                                    FC.ATRIBUTO_ESTILO as AtributoEstilo,
                                                    FC.ATRIBUTO_CONFORTO as AtributoConforto,
                                                    FC.ATRIBUTO_DESEMPENHO as AtributoDesempenho,
                                                    FC.ATRIBUTO_PRECO as AtributoPreco,
                                                    FC.ATRIBUTO_DESIGN as AtributoDesign,
                                                    FC.ATRIBUTO_SEGURANCA as AtributoSeguranca,
                                                    FC.ATRIBUTO_OUTROS as AtributoOutros,
                                                    FC.ATRIBUTO_OUTROS_DESC as AtributoOutrosDesc,
                                                    FC.VEI_PREFERIDO_SEDAN as VeiPreferidoSedan,
                                                    FC.VEI_PREFERIDO_AMG as VeiPreferidoAmg,
                                                    FC.VEI_PREFERIDO_ALLROAD as VeiPreferidoAllroad,
                                                    FC.VEI_PREFERIDO_ROADSTER as VeiPreferidoRoadster,
                                                    FC.VEI_PREFERIDO_COUPE as VeiPreferidoCoupe,
                                                    FC.VEI_PREFERIDO_SPORTOURER as VeiPreferidoSportourer,
                                                    FC.PARECER_CREDITO as ParecerCredito,
                                                    FC.DTA_ULTIMA_CLASSIFICACAO as DtaUltimaClassificacao,
                                                    FC.RETER_IR as ReterIr,
                                                    FC.POLITICA_PRECO as PoliticaPreco,
                                                    FC.CLIENTE_TITULAR as ClienteTitular,
                                                    FC.TIPO_DEPENDENTE as TipoDependente,
                                                    FC.FONE_PRINCIPAL as FonePrincipal,
                                                    FC.IMPRIMIR_LIQUIDO_NF as ImprimirLiquidoNf,
                                                    FC.ENVIADO_SERASA as EnviadoSerasa,
                                                    FC.OBS_ISS_RETIDO as ObsIssRetido,
                                                    FC.NOTA_SOMENTE_XML as NotaSomenteXml,
                                                    FC.PCT_ISSQN_RETIDO as PctIssqnRetido,
                                                    FC.PROCON as Procon,
                                                    FC.TWITTER as Twitter,
                                                    FC.FACEBOOK as Facebook,
                                                    FC.CADEIRANTE as cadeirante,
                                                    FC.CONTATO_DOMINGO as ContatoDomingo,
                                                    FC.CONTATO_SEGUNDA as ContatoSegunda,
                                                    FC.CONTATO_TERCA as ContatoTerca,
                                                    FC.CONTATO_QUARTA as ContatoQuarta,
                                                    FC.CONTATO_QUINTA as ContatoQuinta,
                                                    FC.CONTATO_SEXTA as ContatoSexta,
                                                    FC.CONTATO_SABADO as ContatoSabado,
                                                    FC.CONTATO_HORARIO_INI as ContatoHorarioIni,
                                                    FC.CONTATO_HORARIO_FIM as ContatoHorarioFim,
                                                    FC.INATIVO_CONSULTAS as InativoConsultas,
                                                    FC.DTA_TRANSM_DBM as DtaTransmDbm,
                                                    FC.ENVIADO_DBM as EnviadoDbm,
                                                    FC.COD_CLIENTE_SAP as CodClienteSap,
                                                    FC.CARTAO_FIDELIDADE_BEMATECH as CartaoFidelidadeBematech,
                                                    FC.CODIGO_ANTT as CodigoAntt,
                                                    FC.EH_ZONA_FRANCA_MANAUS as EhZonaFrancaManaus,
                                                    FC.HOG as Hog,
                                                    FC.EMITE_CUPOM as EmiteCupom,
                                                    FC.EMITE_NOTAS_FISCAIS as EmiteNotasFiscais,
                                                    FC.CONSIDERA_NFE_B2B as ConsideraNfeB2b,
                                                    FC.PCT_IR_PECA as PtIrPeca,
                                                    FC.PCT_IR_SERVICO as PctIrServico,
                                                    FC.CLIENTE_CITROEN as ClienteCitroen,
                                                    FC.CLIENTE_SALES as ClienteSales,
                                                    FC.PCT_CARGA_TRIB_MEDIA as PctCargaTribMedia,
                                                    FC.SEPARA_TITULO as SeparaTitulo,
                                                    FC.TIPO_TRIBUTACAO_SERVICOS as TipoTributacaoServicos,
                                                    FC.NRO_PASSAPORTE as NroPassaporte,
                                                    FC.CEP_COBRANCA as CepCobranca,
                                                    FC.CEP_ENTREGA as CepEntrega,
                                                    FC.HOG_PER_DESC as HogPerDesc,
                                                    FC.DTA_SERASA_RELATO as DtaSerasaRelato,
                                                    FC.COMO_ABATER_TITULOS_DEVOLUCAO as ComoAbaterTitulosDevolucao,
                                                    FC.DTA_VALIDADE_CARTAO_HOG as DtaValidadeCartaoHog,
                                                    FC.PESSOA_POLITICAMENTE_EXPOSTA as PessoaPoliticamenteExposta,
                                                    FC.PRODUTOR_RURAL_SEM_CONTRA_NOTA as ProdutorRuralSemContraNota,
                                                    FC.SITUACAO_IRREGULAR as SituacaoIrregular,
                                                    FC.DEFICIENCIA as Deficiencia,
                                                    FC.RELACIONAMENTO_DEALER as RelacionamentoDealer,
                                                    FC.MOTIVO_NAO_RELACAO as MotivoNaoRelacao,
                                                    FC.CONTATO_PREFERENCIAL as ContatoPreferencial,
                                                    FC.CONTROLAR_GARAGEM as ControlarGaragem,
                                                    FC.ENDERECO_PREFERENCIAL as EnderecoPreferencial,
                                                    FC.PONTO_REFERENCIA_ENTREGA as PontoReferenciaEntrega,
                                                    FC.PONTO_REFERENCIA_COBRANCA as PontoReferenciaCobranca,
                                                    FC.E_MAIL_PREFERENCIAL as EMailPreferencial,
                                                    FC.LINKEDIN as Linkedin,
                                                    FC.PINTEREST as Pinterest,
                                                    FC.INSTAGRAM as Instagram,
                                                    FC.DATA_LIMITE_CREDITO as DataLimiteCredito,
                                                    FC.PCT_IR_VEICULOS as PctIrVeiculos,
                                                    FC.EH_MEI as EhMei,
                                                    FC.PCT_SOMA_MEI as PctSomaMei,
                                                    FC.POLITICA_PECAS_BALCAO as PoliticaPecasBalcao,
                                                    FC.POLITICA_PECAS_OFICINA as PoliticaPecasOficina,
                                                    FC.OBJETIVO_VENDA as ObjetivoVenda,
                                                    FC.FIDELIDADE as Fidelidade,
                                                    FC.PCT_IR_LUBRIFICANTES as PctIrLubrificantes,
                                                    FC.RETEM_PIS_COFINS as RetemPisCofins,
                                                    FC.FAIXA_SALARIAL_FAMILIAR as FaixaSalarialFamiliar,
                                                    FC.SEGMENTO_PADRAO as SegmentoPadrao,
                                                    FC.CLIFOR_INATIVO as CliforInativo,
                                                    FC.PCT_IR_ACESSORIO as PctIrAcessorio,
                                                    FC.PCT_IR_COMBUSTIVEL as PctIrCombustivel,
                                                    FC.PCT_IR_OUTROS as PctIrOutros,
                                                    FC.INDICADOR_IE as IndicadorIe,
                                                    FC.FORMA_CONTATO_PREFERIDA as FormaContatoPreferida,
                                                    FC.ACEITA_ALTERACAO_XML as AceitaAlteracaoXml,
                                                    FC.USAR_CTRL_EXPEDICAO_FCX as UsarCtrlExpedicaoFcx,
                                                    FC.INDICATIVO_CPRB_REINF as IndicativoCprbReinf,
                                                    FC.CODIGOS_PAGTO_IR_REINF as CodigosPagtoIrReinf,
                                                    FC.CODIGOS_PAGTO_PCC_REINF as CodigosPagtoPccReinf,
                                                    FC.TIPO_SERVICO_REINF as TipoServicoReinf,
                                                    FC.ENVIADO_DATALAKE as EnviadoDatalake,
                                                    FC.DTA_ENVIADO_DATALAKE as DtaEnviadoDatalake,
                                                    FC.INF_SOLICITACAO_SERVICO as InfSolicitacaoServico,
                                                    FC.CODIGO_CFDF as CodigoCfdf,
                                                    FC.RELACAO_MOTIVO_NAO_RETENCAO as RelacaoMotivoNaoRetencao,
                                                    FC.FORMA_CONTATO_VENDA as FormaContatoVenda,
                                                    FC.FORMA_CONTATO_POS_VENDA as FormaContatoPosVenda,
                                                    FC.URL_RASTREAMENTO as UrlRastreamento,
                                                    FC.CLIENTE_SELROZO as ClienteSelrozo,
                                                    FC.APROVA_AUTO_SERVTER AprovaAutoServter
                                               from FAT_CLIENTE FC ";
            // Empty setter: assignments compile but are discarded, so the getter keeps returning
            // the same literal.
            private set
            {
            }
        }

        /// <summary>
        /// Template for string.Format with one placeholder for the customer code. The value is
        /// inserted as bare text with no quotes around it, so only a numeric value fits the
        /// comparison as written.
        /// </summary>
        internal string SQL_WHERE_CLIENTE
        {
            // Example: with Cliente 4512, the format yields where FC.CLIENTE = 4512 followed by a
            // trailing space, which leaves room for further clauses to be appended.
            get => @"where FC.CLIENTE = {0} ";
            // As with the column list, setting this property does nothing, and the getter always
            // returns the template.
            private set
            {
            }
        }

        #endregion SQL

        /// <summary>
        /// Loads one FAT_CLIENTE row by customer code and returns it as a FatClienteModel, or null
        /// when no row matches. When a transaction is given, the read runs inside it. The working
        /// address fields (Tipovia, Logradouro, Numero, Cep and so on) are filled from the delivery
        /// set or the billing set, chosen by tipoEndereco. A null tipoEndereco means delivery. Any
        /// failure comes back as a BeltaroException.
        /// </summary>
        public FatClienteModel GetFatCliente(long Cliente, IDbTransaction transaction = null, EnumTipoEndereco? tipoEndereco = null)
        {
            // The try block covers building the SQL text as well as the query and the field
            // copying, so a failure at any of these steps reaches the catch below.
            try
            {
                // Declared without a value; both branches below assign it, which C# requires
                // before the null check can read it.
                FatClienteModel fatClienteModel;

                // The column list and the where clause are joined. With Cliente 4512 the query
                // ends in from FAT_CLIENTE FC where FC.CLIENTE = 4512. Because the parameter is a
                // long, only a number, possibly negative, can be formatted into the text.
                string sql = SQL_FROM_FATCLIENTE + string.Format(SQL_WHERE_CLIENTE, Cliente);

                // Both calls pass true as the second argument, so the only difference between the
                // branches is whether the caller's transaction is passed along.
                if (transaction != null)
                {
                    // The caller keeps control of the transaction: nothing in this method commits
                    // it, rolls it back or disposes it.
                    fatClienteModel = DbContext.Obter<FatClienteModel>(sql, true, transaction);
                }
                else
                {
                    // Taken whenever transaction is null, which is the parameter's default when
                    // callers omit it.
                    fatClienteModel = DbContext.Obter<FatClienteModel>(sql, true);
                }
                // Guards the defaulting and copying below, so they only touch a model the context
                // actually returned. When no row comes back, these steps are skipped and null goes
                // straight to the return.
                if (fatClienteModel != null)
                {
                    // Only a null value is replaced. Any character stored in the column stays as
                    // read, and a null becomes 'N', so a model returned by this method never has
                    // this field null.
                    fatClienteModel.PessoaPoliticamenteExposta = fatClienteModel.PessoaPoliticamenteExposta ?? 'N';

                    // The null-coalescing step turns a missing choice into ENTREGA before the
                    // comparison. Every value other than ENTREGA goes to the else branch and
                    // selects the billing set, so the enum needs no other explicit case here.
                    if ((tipoEndereco ?? EnumTipoEndereco.ENTREGA) == EnumTipoEndereco.ENTREGA)
                    {
                        // The nine assignments copy the delivery set into the working fields and
                        // overwrite whatever the read left there. A null delivery value is copied
                        // as null; there is no fallback to the billing value.
                        fatClienteModel.Tipovia = fatClienteModel.TipoviaEntrega;
                        // The street name comes from LogradouroEntrega, read from the
                        // LOGRADOURO_ENTREGA column.
                        fatClienteModel.Logradouro = fatClienteModel.LogradouroEntrega;
                        fatClienteModel.Complemento = fatClienteModel.ComplementoEntrega;
                        fatClienteModel.Bairro = fatClienteModel.BairroEntrega;
                        fatClienteModel.Municipio = fatClienteModel.MunicipioEntrega;
                        // The state comes from UfEntrega; if UfEntrega is A and UfCobranca is B, a
                        // delivery request leaves Uf as A.
                        fatClienteModel.Uf = fatClienteModel.UfEntrega;
                        // Example: with NumeroEntrega A, NumeroCobranca B and tipoEndereco null,
                        // Numero ends as A, because null was mapped to ENTREGA above.
                        fatClienteModel.Numero = fatClienteModel.NumeroEntrega;
                        // Cep takes its value from CepEntrega, which the column list reads from
                        // CEP_ENTREGA.
                        fatClienteModel.Cep = fatClienteModel.CepEntrega;
                        // The reference point is part of the working set too, so all nine generic
                        // fields always come from the same address set.
                        fatClienteModel.PontoReferencia = fatClienteModel.PontoReferenciaEntrega;
                    }
                    else
                    {
                        // Mirrors the delivery branch, using the billing columns. The delivery
                        // fields, TipoviaEntrega and the rest, stay on the model unchanged, so a
                        // caller can still read both sets after the copy.
                        fatClienteModel.Tipovia = fatClienteModel.TipoviaCobranca;
                        fatClienteModel.Logradouro = fatClienteModel.LogradouroCobranca;
                        fatClienteModel.Complemento = fatClienteModel.ComplementoCobranca;
                        // The district comes from BairroCobranca, read from the BAIRRO_COBRANCA
                        // column.
                        fatClienteModel.Bairro = fatClienteModel.BairroCobranca;
                        fatClienteModel.Municipio = fatClienteModel.MunicipioCobranca;
                        fatClienteModel.Uf = fatClienteModel.UfCobranca;
                        // Example: with tipoEndereco set to anything other than ENTREGA,
                        // NumeroEntrega A and NumeroCobranca B, Numero ends as B.
                        fatClienteModel.Numero = fatClienteModel.NumeroCobranca;
                        // Cep takes its value from CepCobranca, read from CEP_COBRANCA; as in the
                        // other branch, a null here stays null.
                        fatClienteModel.Cep = fatClienteModel.CepCobranca;
                        // The billing reference point completes the set, so the nine working
                        // fields again all come from one address set.
                        fatClienteModel.PontoReferencia = fatClienteModel.PontoReferenciaCobranca;
                    }
                }

                // The object returned is the one the context produced, changed in place, not a
                // copy.
                return fatClienteModel;
            }
            catch (Exception ex)
            {
                // Every exception, including ones from the context or the property copying, is
                // rethrown as a BeltaroException. Only the original message is carried, appended
                // after a fixed prefix.
                throw new BeltaroException("Falha ao buscar cliente. " + ex.Message);
            }
        }
    }
}
