/*
 * Reads one client's full record from FAT_CLIENTE and supplies fixed option lists for client
 * fields. ObterRegistroCliente runs a single parameterized SELECT through the DbContext member,
 * optionally inside a transaction the caller already holds. DetalhesCliente combines that record
 * with the individual and company data fetched by two other modules into one result object. The
 * other methods hold no state and run no query: each builds a new list of code and description
 * pairs from literals on every call. Only ObterRegistroCliente touches DbContext.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Classe Modulo para as informações de Cliente
    /// </summary>
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Metodo para retorno da tabela Cliente
        /// </summary>
        /// <param name="cliente"></param>
        public FatClienteCompletoModel ObterRegistroCliente(int cliente, IDbTransaction? transaction = null)
        {
            // The SELECT names every column explicitly and gives each one a PascalCase alias,
            // which is the name the row's values are read under when FatClienteCompletoModel is
            // built. Adding a field therefore needs a line here with a matching alias. The list
            // has no comma after its last entry before FROM, so appending a column means adding a
            // comma to the current last line. The filter uses the named bind parameter :cliente
            // instead of putting the integer into the text. Nothing in the statement limits the
            // result to one row; that depends on the CLIENTE values stored in the table.
            string sql = @"SELECT 
						CLIENTE Cliente,
						NOME Nome,
						FISJUR Fisjur,
						CLIFOR Clifor,
						SITUACAO_CREDITO SituacaoCredito,
						TIPOCLI Tipocli,
						TIPOVIA_ENTREGA TipoviaEntrega,
						TIPOVIA_COBRANCA TipoviaCobranca,
						USUARIO Usuario,
						CATEGORIA Categoria,
						PRODUTOR_RURAL ProdutorRural,
						LOGRADOURO_ENTREGA LogradouroEntrega,
						COMPLEMENTO_ENTREGA ComplementoEntrega,
						BAIRRO_ENTREGA BairroEntrega,
						MUNICIPIO_ENTREGA MunicipioEntrega,
						UF_ENTREGA UfEntrega,
						LOGRADOURO_COBRANCA LogradouroCobranca,
						COMPLEMENTO_COBRANCA ComplementoCobranca,
						BAIRRO_COBRANCA BairroCobranca,
						MUNICIPIO_COBRANCA MunicipioCobranca,
						UF_COBRANCA UfCobranca,
						ENDERECO_MALA EnderecoMala,
						ENDERECO_COBRANCA EnderecoCobranca,
						RAMAL Ramal,
						SALDO_ANTERIOR_PAGAR SaldoAnteriorPagar,
						SALDO_ANTERIOR_RECEBER SaldoAnteriorReceber,
						INFLUENCIA_COMPRA1 InfluenciaCompra1,
						TELEFONE Telefone,
						BLOQUEIO_CREDITO BloqueioCredito,
						CLASSIFICACAO_ABC ClassificacaoAbc,
						CLASSIFICACAO_ABC_RENNOTIA ClassificacaoAbcRennotia,
						CONCEITO Conceito,
						CAIXA_POSTAL CaixaPostal,
						CELULAR Celular,
						DTA_CADASTRO DtaCadastro,
						DTA_MAIOR_FATURA DtaMaiorFatura,
						DDD_TELEFONE DddTelefone,
						DTA_ULTIMO_MOVIMENTO DtaUltimoMovimento,
						DTA_ULTIMA_FATURA DtaUltimaFatura,
						E_MAIL_TRABALHO EMailTrabalho,
						E_MAIL_CASA EMailCasa,
						FAX Fax,
						DDD_CELULAR DddCelular,
						DEBITOS Debitos,
						VAL_PRIMEIRA_FATURA ValPrimeiraFatura,
                        VAL_MINIMO_RETER_IRRF_CLI ValMinimoReterIrrfCli,
						DTA_INICIO_ATIVIDADES DtaInicioAtividades,
						DTA_APROVACAO_CREDITO DtaAprovacaoCredito,
						DTA_PRIMEIRA_FATURA DtaPrimeiraFatura,
						VAL_MAIOR_COMPRA ValMaiorCompra,
						VAL_ULTIMA_COMPRA ValUltimaCompra,
						VAL_MAIOR_FATURA ValMaiorFatura,
						FANTASIA Fantasia,
						VAL_ULTIMA_FATURA ValUltimaFatura,
						INFLUENCIA_COMPRA2 InfluenciaCompra2,
						ISENTAR_ISS IsentarIss,
						LIMITE_CREDITO LimiteCredito,
						OBSERVACAO Observacao,
						RECEBE_EMAIL RecebeEmail,
						RECEBE_MALADIRETA RecebeMaladireta,
						ORIGEM Origem,
						CODIGO_CLIENTE_FILIAL CodigoClienteFilial,
						REGIAO Regiao,
						PCT_DESCONTO PctDesconto,
						NUMERO_COBRANCA NumeroCobranca,
						NUMERO_ENTREGA NumeroEntrega,
						PRECO_GARANTIA_PECAS PrecoGarantiaPecas,
						CALCULA_ICMRET_VENDA_DE CalculaIcmretVendaDe,
						DDD_FAX DddFax,
						RAMAL_FAX RamalFax,
						TIPO_COBRANCA TipoCobranca,
						AVALISTA Avalista,
						DTA_ULTIMA_ALTERACAO DtaUltimaAlteracao,
						TITULO_PREVISAO TituloPrevisao,
						COD_ATIV_SERVICO_MUNIC CodAtivServicoMunic,
						COBRA_TAXA CobraTaxa,
						SEGMENTO Segmento,
						CLIENTE_ESTRANGEIRO ClienteEstrangeiro,
						TRANSPORTADORA Transportadora,
						HORARIO_COLETA HorarioColeta,
						MAILING Mailing,
						CODIGO_ORGID CodigoOrgid,
						CODIGO_TPID CodigoTpid,
						CODIGO_UNIDADE_OPERACIONAL CodigoUnidadeOperacional,
						CLIENTE_VIP ClienteVip,
						USU_INDICOU_VIP UsuIndicouVip,
						DTA_INDICACAO_VIP DtaIndicacaoVip,
						DTA_INCLUSAO_ESPECIAL DtaInclusaoEspecial,
						CLIENTE_SINCRONIZACAO ClienteSincronizacao,
						ENQUADRADO_NO_SIMPLES EnquadradoNoSimples,
						NUMERO_TRANSPORTADORA NumeroTransportadora,
						TRANSP_AEREO TranspAereo,
						TRANSP_RODOVIARIO TranspRodoviario,
						TRANSP_MARITIMO TranspMaritimo,
						RETER_INSS ReterInss,
						ICMS_COMO_DESCONTO IcmsComoDesconto,
						SISTEMATICA Sistematica,
						DTA_CADASTRO_SISTEMATICA DtaCadastroSistematica,
						DISPONIBILIDADE_CREDITO DisponibilidadeCredito,
						DISPONIBILIDADE_CREDITO_OUT DisponibilidadeCreditoOut,
						FP_AVISTA FpAvista,
						FP_LEASING FpLeasing,
						FP_CDC FpCdc,
						FP_FINAME FpFiname,
						FP_CONSORCIO FpConsorcio,
						GRAU_DIF_APROV_CRED GrauDifAprovCred,
						GARANTIA_EST GarantiaEst,
						CONTRATO_MANUT ContratoManut,
						OFICINA_PROPRIA OficinaPropria,
						ESTOQUE_PROPRIO EstoqueProprio,
						REVISAO Revisao,
						SEGURO_RENNOTIA SeguroRennotia,
						SEGURO_OUT SeguroOut,
						QTD_SEGURADOS QtdSegurados,
						BOLSAO Bolsao,
						CODIGO_PAIS CodigoPais,
						NOME_PAIS NomePais,
						HOME_PAGE HomePage,
						DESC_OPERACOES DescOperacoes,
						DTA_CONFIRMACAO DtaConfirmacao,
						PECAS_GENUINAS_MB PecasGenuinasMb,
						RENOV Renov,
						TREINAMENTO_OPERACAO TreinamentoOperacao,
						AVALIACAO_ATEND_OFICINA AvaliacaoAtendOficina,
						ACEITA_CONTATADO AceitaContatado,
						CLIENTE_FORD ClienteFord,
						COD_ARI CodAri,
						COD_ATIV_ECO_ANP CodAtivEcoAnp,
						COD_INSTALACAO_ANP CodInstalacaoAnp,
						MIDIA_TV_RENNOTIA MidiaTvRennotia,
						MIDIA_INTERNET_RENNOTIA MidiaInternetRennotia,
						MIDIA_REVISTAS_RENNOTIA MidiaRevistasRennotia,
						MIDIA_JORNAIS_RENNOTIA MidiaJornaisRennotia,
						MIDIA_RADIO_RENNOTIA MidiaRadioRennotia,
						MIDIA_OUTROS_RENNOTIA MidiaOutrosRennotia,
						MIDIA_OUTROS_DESC_RENNOTIA MidiaOutrosDescRennotia,
						OBS_ENTREVISTA_CONS_RENNOTIA ObsEntrevistaConsRennotia,
						DTA_ENTREVISTA_CONS_RENNOTIA DtaEntrevistaConsRennotia,
						EMPRESA_ORIGEM EmpresaOrigem,
						REVENDA_ORIGEM RevendaOrigem,
						ENVIADO_H3S EnviadoH3s,
						GRUPO_CLIENTE GrupoCliente,
						ACEITA_SMS AceitaSms,
						PAIS_CELULAR PaisCelular,
						ATRIBUTO_ESTILO AtributoEstilo,
						ATRIBUTO_CONFORTO AtributoConforto,
						ATRIBUTO_DESEMPENHO AtributoDesempenho,
						ATRIBUTO_PRECO AtributoPreco,
						ATRIBUTO_DESIGN AtributoDesign,
						ATRIBUTO_SEGURANCA AtributoSeguranca,
						ATRIBUTO_OUTROS AtributoOutros,
						ATRIBUTO_OUTROS_DESC AtributoOutrosDesc,
						VEI_PREFERIDO_SEDAN VeiPreferidoSedan,
						VEI_PREFERIDO_AMG VeiPreferidoAmg,
						VEI_PREFERIDO_ALLROAD VeiPreferidoAllroad,
						VEI_PREFERIDO_ROADSTER VeiPreferidoRoadster,
						VEI_PREFERIDO_COUPE VeiPreferidoCoupe,
						VEI_PREFERIDO_SPORTOURER VeiPreferidoSportourer,
						PARECER_CREDITO ParecerCredito,
						DTA_ULTIMA_CLASSIFICACAO DtaUltimaClassificacao,
						RETER_IR ReterIr,
						POLITICA_PRECO PoliticaPreco,
						CLIENTE_TITULAR ClienteTitular,
						TIPO_DEPENDENTE TipoDependente,
						FONE_PRINCIPAL FonePrincipal,
						IMPRIMIR_LIQUIDO_NF ImprimirLiquidoNf,
						ENVIADO_SERASA EnviadoSerasa,
						OBS_ISS_RETIDO ObsIssRetido,
						NOTA_SOMENTE_XML NotaSomenteXml,
						PCT_ISSQN_RETIDO PctIssqnRetido,
						PROCON Procon,
						TWITTER Twitter,
						FACEBOOK Facebook,
						CADEIRANTE Cadeirante,
						CONTATO_DOMINGO ContatoDomingo,
						CONTATO_SEGUNDA ContatoSegunda,
						CONTATO_TERCA ContatoTerca,
						CONTATO_QUARTA ContatoQuarta,
						CONTATO_QUINTA ContatoQuinta,
						CONTATO_SEXTA ContatoSexta,
						CONTATO_SABADO ContatoSabado,
						CONTATO_HORARIO_INI ContatoHorarioIni,
						CONTATO_HORARIO_FIM ContatoHorarioFim,
						INATIVO_CONSULTAS InativoConsultas,
						DTA_TRANSM_DBM DtaTransmDbm,
						ENVIADO_DBM EnviadoDbm,
						COD_CLIENTE_SAP CodClienteSap,
						CARTAO_FIDELIDADE_BEMATECH CartaoFidelidadeBematech,
						CODIGO_ANTT CodigoAntt,
						EH_ZONA_FRANCA_MANAUS EhZonaFrancaManaus,
						HOG Hog,
						EMITE_CUPOM EmiteCupom,
						EMITE_NOTAS_FISCAIS EmiteNotasFiscais,
						CONSIDERA_NFE_B2B ConsideraNfeB2b,
						PCT_IR_PECA PctIrPeca,
						PCT_IR_SERVICO PctIrServico,
						CLIENTE_CITROEN ClienteCitroen,
						CLIENTE_SALES ClienteSales,
						PCT_CARGA_TRIB_MEDIA PctCargaTribMedia,
						SEPARA_TITULO SeparaTitulo,
						TIPO_TRIBUTACAO_SERVICOS TipoTributacaoServicos,
						NRO_PASSAPORTE NroPassaporte,
						CEP_COBRANCA CepCobranca,
						CEP_ENTREGA CepEntrega,
						HOG_PER_DESC HogPerDesc,
						DTA_SERASA_RELATO DtaSerasaRelato,
						COMO_ABATER_TITULOS_DEVOLUCAO ComoAbaterTitulosDevolucao,
						DTA_VALIDADE_CARTAO_HOG DtaValidadeCartaoHog,
						PESSOA_POLITICAMENTE_EXPOSTA PessoaPoliticamenteExposta,
						PRODUTOR_RURAL_SEM_CONTRA_NOTA ProdutorRuralSemContraNota,
						SITUACAO_IRREGULAR SituacaoIrregular,
						DEFICIENCIA Deficiencia,
						RELACIONAMENTO_DEALER RelacionamentoDealer,
						MOTIVO_NAO_RELACAO MotivoNaoRelacao,
						CONTATO_PREFERENCIAL ContatoPreferencial,
						CONTROLAR_GARAGEM ControlarGaragem,
						ENDERECO_PREFERENCIAL EnderecoPreferencial,
						PONTO_REFERENCIA_ENTREGA PontoReferenciaEntrega,
						PONTO_REFERENCIA_COBRANCA PontoReferenciaCobranca,
						E_MAIL_PREFERENCIAL EMailPreferencial,
						LINKEDIN Linkedin,
						PINTEREST Pinterest,
						INSTAGRAM Instagram,
						DATA_LIMITE_CREDITO DataLimiteCredito,
						PCT_IR_VEICULOS PctIrVeiculos,
						EH_MEI EhMei,
						PCT_SOMA_MEI PctSomaMei,
						POLITICA_PECAS_BALCAO PoliticaPecasBalcao,
						POLITICA_PECAS_OFICINA PoliticaPecasOficina,
						OBJETIVO_VENDA ObjetivoVenda,
						FIDELIDADE Fidelidade,
						PCT_IR_LUBRIFICANTES PctIrLubrificantes,
						RETEM_PIS_COFINS RetemPisCofins,
						FAIXA_SALARIAL_FAMILIAR FaixaSalarialFamiliar,
						SEGMENTO_PADRAO SegmentoPadrao,
						CLIFOR_INATIVO CliforInativo,
						PCT_IR_ACESSORIO PctIrAcessorio,
						PCT_IR_COMBUSTIVEL PctIrCombustivel,
						PCT_IR_OUTROS PctIrOutros,
						INDICADOR_IE IndicadorIe,
						FORMA_CONTATO_PREFERIDA FormaContatoPreferida,
						ACEITA_ALTERACAO_XML AceitaAlteracaoXml,
						USAR_CTRL_EXPEDICAO_FCX UsarCtrlExpedicaoFcx,
						INDICATIVO_CPRB_REINF IndicativoCprbReinf,
						CODIGOS_PAGTO_IR_REINF CodigosPagtoIrReinf,
						CODIGOS_PAGTO_PCC_REINF CodigosPagtoPccReinf,
						TIPO_SERVICO_REINF TipoServicoReinf,
						ENVIADO_DATALAKE EnviadoDatalake,
						DTA_ENVIADO_DATALAKE DtaEnviadoDatalake,
						INF_SOLICITACAO_SERVICO InfSolicitacaoServico,
						CODIGO_CFDF CodigoCfdf,
						RELACAO_MOTIVO_NAO_RETENCAO RelacaoMotivoNaoRetencao,
						FORMA_CONTATO_VENDA FormaContatoVenda,
						FORMA_CONTATO_POS_VENDA FormaContatoPosVenda,
						URL_RASTREAMENTO UrlRastreamento,
						CLIENTE_SELROZO ClienteSelrozo,
						CLIENTE_TRANSPORTADORA ClienteTransportadora,
						DIASFAT_RECON DiasfatRecon,
						DIASAVISO_RECON DiasavisoRecon,
						DTA_ULTIMO_ENVIO_ALVODOR DtaUltimoEnvioAlvodor,
						CODIGO_CLIENTE_ALVODOR CodigoClienteAlvodor,
						CLIENTE_RECAPAGEM_ALVODOR ClienteRecapagemAlvodor,
						STATUS_ENVIO_ALVODOR StatusEnvioAlvodor,
						DTA_ULTIMO_ENVIO_LC_ALVODOR DtaUltimoEnvioLcAlvodor,
						ANONIMIZADO Anonimizado,
						TIPO_TRANSACAO_OFICINA TipoTransacaoOficina,
						UTILIZA_GALRAREN UtilizaGalraren,
						ID_RESHOP IdReshop,
						CUSTOMER_ID_RESHOP CustomerIdReshop,
						FORNEC_SERVICO_TERCEIRO FornecServicoTerceiro,
						NIS_OPT_IN_AD_NEWS NisOptInAdNews,
						NIS_OPT_IN_DISCLAIMER_AD_NEWS NisOptInDisclaimerAdNews,
						NIS_OPT_IN_FINANCE NisOptInFinance,
						NIS_OPT_IN_DISCLAIMER_FINANCE NisOptInDisclaimerFinance,
						ACEITA_CONTATO_FLYCHAT AceitaContatoFlychat,
						EMAIL_AUTOMATICO EmailAutomatico,
						EH_PESSOA_OBRIGADA EhPessoaObrigada,
						SERVIDOR_PUBLICO ServidorPublico,
						EH_ME EhMe,
						EH_EIRELI EhEireli,
						TITULO_UNICO_OS_GARANTIA TituloUnicoOsGarantia,
						CLIENTE_CONCORRENTE ClienteConcorrente,
						ACEITA_WHATSAPP AceitaWhatsapp,
						ACEITA_MIDIAS_SOCIAIS AceitaMidiasSociais,
						ACEITA_SISTEMAS AceitaSistemas,
						ACEITA_VIDEO AceitaVideo,
						DTA_ENVIO_SCANIA DtaEnvioScania,
						POSSUI_WHATSAPP PossuiWhatsapp,
						APROVA_AUTO_SERVTER AprovaAutoServter,
						E_MAIL_CASA_ACEITA_CONTATO EMailCasaAceitaContato,
						E_MAIL_CASA_ACEITA_PESQUISA EMailCasaAceitaPesquisa,
						E_MAIL_TRAB_ACEITA_CONTATO EMailTrabAceitaContato,
						E_MAIL_TRAB_ACEITA_PESQUISA EMailTrabAceitaPesquisa,
						TELEFONE_ACEITA_CONTATO TelefoneAceitaContato,
						TELEFONE_ACEITA_PESQUISA TelefoneAceitaPesquisa,
						CELULAR_ACEITA_CONTATO CelularAceitaContato,
						CELULAR_ACEITA_PESQUISA CelularAceitaPesquisa,
                        GRUPO_EMPRESARIAL GrupoEmpresarial,
                        CLASSIFICACAO_RENNOTIA ClassificacaoRENNOTIA,
						PRODUTOR_RURAL_OPT_FOLHAPAG ProdutorRuralOptFolhapag,
                        SCRM_ID ScrmId
					FROM FAT_CLIENTE WHERE CLIENTE = :cliente ";

            // The anonymous object { cliente } takes its property name from the method parameter,
            // and that name has to match :cliente in the SQL. Renaming the parameter therefore
            // also renames the bound property, so the SQL must change with it. The transaction
            // argument is passed on unchanged. It defaults to null, so callers that are not inside
            // a transaction can omit it.
            return DbContext.Obter<FatClienteCompletoModel>(sql, new { cliente }, transaction);
        }


        /// <summary>
        /// Returns everything held for one client code in a single call, for callers that need the
        /// general record together with the individual and company data. It takes no transaction
        /// and passes none to ObterRegistroCliente, so the three reads run separately and none is
        /// tied to a caller's transaction.
        /// </summary>
        public DetalhesClienteResult DetalhesCliente(int cliente)
        {
            // An object initializer runs its assignments in the order written: the FAT_CLIENTE
            // record first, then the individual data, then the company data. A new
            // FatPessoaFisicaModulo and a new FatPessoaJuridicaModulo are created on each call and
            // used only once. Both receive the same cliente code, so all three parts refer to the
            // same client. Whether a client has individual data, company data or both is decided
            // by those modules; this method stores whatever they return without checking it.
            return new DetalhesClienteResult()
            {
                DadosCliente = ObterRegistroCliente(cliente),
                DadosPessoaFisica = new FatPessoaFisicaModulo().RetornaPessoaFisica(cliente),
                DadosPessoaJuridica = new FatPessoaJuridicaModulo().RetornaPessoaJuridica(cliente)
            };
        }

        /// <summary>
        /// Combo de tipos de telefone
        /// </summary>
        public List<TipoGenericoModel> TipoFone()
        {
            // Builds the phone-type options. A new list is created on every call, so a caller that
            // adds, removes or reorders entries does not affect any other caller.
            var tipoFone = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel()
                {
                    // This entry has both Codigo and Descricao empty. It sits at index 0, ahead of
                    // the entries that carry a letter code, so anything that shows the list in
                    // order shows it first.
                    Codigo = "",
                    Descricao = ""
                },
                new TipoGenericoModel()
                {
                    Codigo = "T",
                    Descricao = "Telefone"
                },
                new TipoGenericoModel()
                {
                    Codigo = "F",
                    Descricao = "Fax"
                },
                new TipoGenericoModel()
                {
                    Codigo = "C",
                    Descricao = "Celular"
                },
                new TipoGenericoModel()
                {
                    Codigo = "F",
                    Descricao = "Comercial"
                }
            };

            // The five entries come back in declaration order. That order is the only ordering the
            // list has, since nothing sorts it.
            return tipoFone;
        }

        /// <summary>
        /// Combo de tipos CliFor
        /// </summary>
        public List<TipoGenericoModel> TipoCliFor()
        {
            // Builds four options, each with a different single-letter code, so a lookup by Codigo
            // finds at most one entry. Unlike TipoFone, this list has no blank entry at the start,
            // so a combo bound to it has no empty choice unless the caller adds one.
            var tipocliFor = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel()
                {
                    // For the F and A entries, the text in parentheses is part of Descricao itself
                    // rather than a separate field, so it is shown wherever the description is
                    // shown.
                    Codigo = "C",
                    Descricao = "Cliente"
                },
                new TipoGenericoModel()
                {
                    Codigo = "F",
                    Descricao = "Fornecedor (313)"
                },
                new TipoGenericoModel()
                {
                    Codigo = "A",
                    Descricao = "Ambos (313)"
                },
                new TipoGenericoModel()
                {
                    Codigo = "R",
                    Descricao = "Revenda"
                }
            };

            // Returned as a new list on each call, in the order C, F, A, R.
            return tipocliFor;
        }

        /// <summary>
        /// Combo de tipos de endereço
        /// </summary>
        public List<TipoGenericoModel> TipoEndereco()
        {
            // Two address options whose codes are the strings "1" and "2", not integers, so a
            // caller comparing against a number must convert one side first.
            var tipoEndereco = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel()
                {
                    // Each description repeats its code's digit, so the text alone tells the two
                    // options apart.
                    Codigo = "1",
                    Descricao = "Endereço 1"
                },
                new TipoGenericoModel()
                {
                    Codigo = "2",
                    Descricao = "Endereço 2"
                }
            };

            // Returned as a new list on each call, with no blank entry at the start, so the first
            // choice is code "1".
            return tipoEndereco;
        }

        /// <summary>
        /// Combo de tipos de cobrança
        /// </summary>
        public List<TipoGenericoModel> TipoCobranca()
        {
            // Builds seven options, each with a different one-letter code. The method shares its
            // name with the TIPO_COBRANCA column that ObterRegistroCliente reads as TipoCobranca.
            var tipoCobranca = new List<TipoGenericoModel>()
            {
                new TipoGenericoModel()
                {
                    // A code is not always the first letter of its description. K goes with
                    // Caução, and S, D and J go with descriptions that all begin with Cobrança. A
                    // code must therefore be looked up in this list rather than derived from the
                    // text.
                    Codigo = "C",
                    Descricao = "Carteira"
                },
                new TipoGenericoModel()
                {
                    Codigo = "S",
                    Descricao = "Cobrança Simples"
                },
                new TipoGenericoModel()
                {
                    Codigo = "D",
                    Descricao = "Cobrança Desconto"
                },
                new TipoGenericoModel()
                {
                    Codigo = "J",
                    Descricao = "Cobrança Judicial"
                },
                new TipoGenericoModel()
                {
                    Codigo = "K",
                    Descricao = "Caução"
                },
                new TipoGenericoModel()
                {
                    Codigo = "P",
                    Descricao = "Pagamento por Conta"
                },
                new TipoGenericoModel()
                {
                    Codigo = "V",
                    Descricao = "Vendor"
                }
            };

            // Returned in declaration order from C to V, as a new list on each call, with no blank
            // entry at the start.
            return tipoCobranca;
        }
    }
}
