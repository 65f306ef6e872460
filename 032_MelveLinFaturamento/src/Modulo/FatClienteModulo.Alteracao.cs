/*
 * Updates and unlinks customer rows of the FAT_CLIENTE table within the partial FatClienteModulo
 * class. The public update method validates the request, then hands one parameterized UPDATE to
 * GravaDados together with the identifying record, and returns that call's string result. The
 * private helper clears everything tied to one customer: usage links, each table keyed in
 * Movimentos, and the legal-person or natural-person record chosen by Fisjur. It then turns that
 * customer's dependents into their own titulars. Every statement uses the shared DbContext and the
 * transaction the caller passes in, so the helper's steps and the caller's later work can share
 * one unit of work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using Newtonsoft.Json;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.CRM;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatClienteModulo : BaseModulo
    {
        /// <summary>
        /// Método para alterar o Registro de um(a) Fat Cliente na tabela FAT_CLIENTE
        /// </summary>
        /// <param name="request"></param>
        /// <param name="identificadorRegistro">A propriedade recebida irá ser utilizada na pesquisa com os valores atuais do registro a ser alterado</param>
        /// <param name="transaction"></param>
        /// <returns> Retorna CLIENTE que foi alterado no banco </returns>
        public string AlteraRegistroFatCliente(FatClienteRequestModel request, FatClienteBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Request validation comes first, before any database call in this method. The second
            // argument is fixed at false on this update path.
            ValidaDadosClienteGeral(request, false);

            // Every column is overwritten from the request, so any field left unset in the request
            // model replaces the stored value. ENVIO_RENNOTIA is always reset to 'N' on each update,
            // whatever the request holds. The WHERE clause uses :OriginalCliente from
            // identificadorRegistro, which lets CLIENTE itself be changed to :Cliente in the same
            // statement.
            string SQLUpdate = @"UPDATE FAT_CLIENTE SET 
						CLIENTE = :Cliente,
						NOME = :Nome,
						FISJUR = :Fisjur,
						CLIFOR = :Clifor,
						SITUACAO_CREDITO = :SituacaoCredito,
						TIPOCLI = :Tipocli,
						TIPOVIA_ENTREGA = :TipoviaEntrega,
						TIPOVIA_COBRANCA = :TipoviaCobranca,
						USUARIO = :Usuario,
						CATEGORIA = :Categoria,
						PRODUTOR_RURAL = :ProdutorRural,
						LOGRADOURO_ENTREGA = :LogradouroEntrega,
						COMPLEMENTO_ENTREGA = :ComplementoEntrega,
						BAIRRO_ENTREGA = :BairroEntrega,
						MUNICIPIO_ENTREGA = :MunicipioEntrega,
						UF_ENTREGA = :UfEntrega,
						LOGRADOURO_COBRANCA = :LogradouroCobranca,
						COMPLEMENTO_COBRANCA = :ComplementoCobranca,
						BAIRRO_COBRANCA = :BairroCobranca,
						MUNICIPIO_COBRANCA = :MunicipioCobranca,
						UF_COBRANCA = :UfCobranca,
						ENDERECO_MALA = :EnderecoMala,
						ENDERECO_COBRANCA = :EnderecoCobranca,
						RAMAL = :Ramal,
						SALDO_ANTERIOR_PAGAR = :SaldoAnteriorPagar,
						SALDO_ANTERIOR_RECEBER = :SaldoAnteriorReceber,
						INFLUENCIA_COMPRA1 = :InfluenciaCompra1,
						TELEFONE = :Telefone,
						BLOQUEIO_CREDITO = :BloqueioCredito,
						CLASSIFICACAO_ABC = :ClassificacaoAbc,
						CLASSIFICACAO_ABC_RENNOTIA = :ClassificacaoAbcRennotia,
						CONCEITO = :Conceito,
						CAIXA_POSTAL = :CaixaPostal,
						CELULAR = :Celular,
						DTA_CADASTRO = :DtaCadastro,
						DTA_MAIOR_FATURA = :DtaMaiorFatura,
						DDD_TELEFONE = :DDDTelefone,
						DTA_ULTIMO_MOVIMENTO = :DtaUltimoMovimento,
						DTA_ULTIMA_FATURA = :DtaUltimaFatura,
						E_MAIL_TRABALHO = :EMailTrabalho,
						E_MAIL_CASA = :EMailCasa,
						FAX = :Fax,
						DDD_CELULAR = :DDDCelular,
						DEBITOS = :Debitos,
						VAL_PRIMEIRA_FATURA = :ValPrimeiraFatura,
						DTA_INICIO_ATIVIDADES = :DtaInicioAtividades,
						DTA_APROVACAO_CREDITO = :DtaAprovacaoCredito,
						DTA_PRIMEIRA_FATURA = :DtaPrimeiraFatura,
						VAL_MAIOR_COMPRA = :ValMaiorCompra,
						VAL_ULTIMA_COMPRA = :ValUltimaCompra,
						VAL_MAIOR_FATURA = :ValMaiorFatura,
						FANTASIA = :Fantasia,
						VAL_ULTIMA_FATURA = :ValUltimaFatura,
						INFLUENCIA_COMPRA2 = :InfluenciaCompra2,
						ISENTAR_ISS = :IsentarIss,
						LIMITE_CREDITO = :LimiteCredito,
						OBSERVACAO = :Observacao,
						RECEBE_EMAIL = :RecebeEmail,
						RECEBE_MALADIRETA = :RecebeMaladireta,
						ORIGEM = :Origem,
						CODIGO_CLIENTE_FILIAL = :CodigoClienteFilial,
						REGIAO = :Regiao,
						PCT_DESCONTO = :PctDesconto,
						NUMERO_COBRANCA = :NumeroCobranca,
						NUMERO_ENTREGA = :NumeroEntrega,
						PRECO_GARANTIA_PECAS = :PrecoGarantiaPecas,
						CALCULA_ICMRET_VENDA_DE = :CalculaIcmretVendaDe,
						DDD_FAX = :DDDFax,
						RAMAL_FAX = :RamalFax,
						TIPO_COBRANCA = :TipoCobranca,
						AVALISTA = :Avalista,
						DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao,
						TITULO_PREVISAO = :TituloPrevisao,
						COD_ATIV_SERVICO_MUNIC = :CodAtivServicoMunic,
						COBRA_TAXA = :CobraTaxa,
						SEGMENTO = :Segmento,
						CLIENTE_ESTRANGEIRO = :ClienteEstrangeiro,
						TRANSPORTADORA = :Transportadora,
						HORARIO_COLETA = :HorarioColeta,
						MAILING = :Mailing,
						CODIGO_ORGID = :CodigoOrgid,
						CODIGO_TPID = :CodigoTpid,
						CODIGO_UNIDADE_OPERACIONAL = :CodigoUnidadeOperacional,
						CLIENTE_VIP = :ClienteVip,
						USU_INDICOU_VIP = :UsuIndicouVip,
						DTA_INDICACAO_VIP = :DtaIndicacaoVip,
						DTA_INCLUSAO_ESPECIAL = :DtaInclusaoEspecial,
						CLIENTE_SINCRONIZACAO = :ClienteSincronizacao,
						ENQUADRADO_NO_SIMPLES = :EnquadradoNoSimples,
						NUMERO_TRANSPORTADORA = :NumeroTransportadora,
						TRANSP_AEREO = :TranspAereo,
						TRANSP_RODOVIARIO = :TranspRodoviario,
						TRANSP_MARITIMO = :TranspMaritimo,
						RETER_INSS = :ReterInss,
						ICMS_COMO_DESCONTO = :IcmsComoDesconto,
						SISTEMATICA = :Sistematica,
						DTA_CADASTRO_SISTEMATICA = :DtaCadastroSistematica,
						DISPONIBILIDADE_CREDITO = :DisponibilidadeCredito,
						DISPONIBILIDADE_CREDITO_OUT = :DisponibilidadeCreditoOut,
						FP_AVISTA = :FpAvista,
						FP_LEASING = :FpLeasing,
						FP_CDC = :FpCdc,
						FP_FINAME = :FpFiname,
						FP_CONSORCIO = :FpConsorcio,
						GRAU_DIF_APROV_CRED = :GrauDifAprovCred,
						GARANTIA_EST = :GarantiaEst,
						CONTRATO_MANUT = :ContratoManut,
						OFICINA_PROPRIA = :OficinaPropria,
						ESTOQUE_PROPRIO = :EstoqueProprio,
						REVISAO = :Revisao,
						SEGURO_RENNOTIA = :SeguroRennotia,
						SEGURO_OUT = :SeguroOut,
						QTD_SEGURADOS = :QtdSegurados,
						BOLSAO = :Bolsao,
						CODIGO_PAIS = :CodigoPais,
						NOME_PAIS = :NomePais,
						HOME_PAGE = :HomePage,
						DESC_OPERACOES = :DescOperacoes,
						DTA_CONFIRMACAO = :DtaConfirmacao,
						PECAS_GENUINAS_MB = :PecasGenuinasMb,
						RENOV = :Renov,
						TREINAMENTO_OPERACAO = :TreinamentoOperacao,
						AVALIACAO_ATEND_OFICINA = :AvaliacaoAtendOficina,
						ACEITA_CONTATADO = :AceitaContatado,
						CLIENTE_FORD = :ClienteFord,
						COD_ARI = :CodAri,
						COD_ATIV_ECO_ANP = :CodAtivEcoAnp,
						COD_INSTALACAO_ANP = :CodInstalacaoAnp,
						MIDIA_TV_RENNOTIA = :MidiaTvRennotia,
						MIDIA_INTERNET_RENNOTIA = :MidiaInternetRennotia,
						MIDIA_REVISTAS_RENNOTIA = :MidiaRevistasRennotia,
						MIDIA_JORNAIS_RENNOTIA = :MidiaJornaisRennotia,
						MIDIA_RADIO_RENNOTIA = :MidiaRadioRennotia,
						MIDIA_OUTROS_RENNOTIA = :MidiaOutrosRennotia,
						MIDIA_OUTROS_DESC_RENNOTIA = :MidiaOutrosDescRennotia,
						OBS_ENTREVISTA_CONS_RENNOTIA = :ObsEntrevistaConsRennotia,
						DTA_ENTREVISTA_CONS_RENNOTIA = :DtaEntrevistaConsRennotia,
						EMPRESA_ORIGEM = :EmpresaOrigem,
						REVENDA_ORIGEM = :RevendaOrigem,
						ENVIADO_H3S = :EnviadoH3s,
						GRUPO_CLIENTE = :GrupoCliente,
						ACEITA_SMS = :AceitaSms,
						PAIS_CELULAR = :PaisCelular,
						ATRIBUTO_ESTILO = :AtributoEstilo,
						ATRIBUTO_CONFORTO = :AtributoConforto,
						ATRIBUTO_DESEMPENHO = :AtributoDesempenho,
						ATRIBUTO_PRECO = :AtributoPreco,
						ATRIBUTO_DESIGN = :AtributoDesign,
						ATRIBUTO_SEGURANCA = :AtributoSeguranca,
						ATRIBUTO_OUTROS = :AtributoOutros,
						ATRIBUTO_OUTROS_DESC = :AtributoOutrosDesc,
						VEI_PREFERIDO_SEDAN = :VeiPreferidoSedan,
						VEI_PREFERIDO_AMG = :VeiPreferidoAmg,
						VEI_PREFERIDO_ALLROAD = :VeiPreferidoAllroad,
						VEI_PREFERIDO_ROADSTER = :VeiPreferidoRoadster,
						VEI_PREFERIDO_COUPE = :VeiPreferidoCoupe,
						VEI_PREFERIDO_SPORTOURER = :VeiPreferidoSportourer,
						PARECER_CREDITO = :ParecerCredito,
						DTA_ULTIMA_CLASSIFICACAO = :DtaUltimaClassificacao,
						RETER_IR = :ReterIr,
						POLITICA_PRECO = :PoliticaPreco,
						CLIENTE_TITULAR = :ClienteTitular,
						TIPO_DEPENDENTE = :TipoDependente,
						FONE_PRINCIPAL = :FonePrincipal,
						IMPRIMIR_LIQUIDO_NF = :ImprimirLiquidoNf,
						ENVIADO_SERASA = :EnviadoSerasa,
						OBS_ISS_RETIDO = :ObsIssRetido,
						NOTA_SOMENTE_XML = :NotaSomenteXml,
						PCT_ISSQN_RETIDO = :PctIssqnRetido,
						PROCON = :Procon,
						TWITTER = :Twitter,
						FACEBOOK = :Facebook,
						CADEIRANTE = :Cadeirante,
						CONTATO_DOMINGO = :ContatoDomingo,
						CONTATO_SEGUNDA = :ContatoSegunda,
						CONTATO_TERCA = :ContatoTerca,
						CONTATO_QUARTA = :ContatoQuarta,
						CONTATO_QUINTA = :ContatoQuinta,
						CONTATO_SEXTA = :ContatoSexta,
						CONTATO_SABADO = :ContatoSabado,
						CONTATO_HORARIO_INI = :ContatoHorarioIni,
						CONTATO_HORARIO_FIM = :ContatoHorarioFim,
						INATIVO_CONSULTAS = :InativoConsultas,
						DTA_TRANSM_DBM = :DtaTransmDbm,
						ENVIADO_DBM = :EnviadoDbm,
						COD_CLIENTE_SAP = :CodClienteSap,
						CARTAO_FIDELIDADE_BEMATECH = :CartaoFidelidadeBematech,
						CODIGO_ANTT = :CodigoAntt,
						EH_ZONA_FRANCA_MANAUS = :EhZonaFrancaManaus,
						HOG = :Hog,
						EMITE_CUPOM = :EmiteCupom,
						EMITE_NOTAS_FISCAIS = :EmiteNotasFiscais,
						CONSIDERA_NFE_B2B = :ConsideraNfeB2b,
						PCT_IR_PECA = :PctIrPeca,
						PCT_IR_SERVICO = :PctIrServico,
						CLIENTE_CITROEN = :ClienteCitroen,
						CLIENTE_SALES = :ClienteSales,
						PCT_CARGA_TRIB_MEDIA = :PctCargaTribMedia,
						SEPARA_TITULO = :SeparaTitulo,
						TIPO_TRIBUTACAO_SERVICOS = :TipoTributacaoServicos,
						NRO_PASSAPORTE = :NroPassaporte,
						CEP_COBRANCA = :CepCobranca,
						CEP_ENTREGA = :CepEntrega,
						HOG_PER_DESC = :HogPerDesc,
						DTA_SERASA_RELATO = :DtaSerasaRelato,
						COMO_ABATER_TITULOS_DEVOLUCAO = :ComoAbaterTitulosDevolucao,
						DTA_VALIDADE_CARTAO_HOG = :DtaValidadeCartaoHog,
						PESSOA_POLITICAMENTE_EXPOSTA = :PessoaPoliticamenteExposta,
						PRODUTOR_RURAL_SEM_CONTRA_NOTA = :ProdutorRuralSemContraNota,
						SITUACAO_IRREGULAR = :SituacaoIrregular,
						DEFICIENCIA = :Deficiencia,
						RELACIONAMENTO_DEALER = :RelacionamentoDealer,
						MOTIVO_NAO_RELACAO = :MotivoNaoRelacao,
						CONTATO_PREFERENCIAL = :ContatoPreferencial,
						CONTROLAR_GARAGEM = :ControlarGaragem,
						ENDERECO_PREFERENCIAL = :EnderecoPreferencial,
						PONTO_REFERENCIA_ENTREGA = :PontoReferenciaEntrega,
						PONTO_REFERENCIA_COBRANCA = :PontoReferenciaCobranca,
						E_MAIL_PREFERENCIAL = :EMailPreferencial,
						LINKEDIN = :Linkedin,
						PINTEREST = :Pinterest,
						INSTAGRAM = :Instagram,
						DATA_LIMITE_CREDITO = :DataLimiteCredito,
						PCT_IR_VEICULOS = :PctIrVeiculos,
						EH_MEI = :EhMei,
						PCT_SOMA_MEI = :PctSomaMei,
						POLITICA_PECAS_BALCAO = :PoliticaPecasBalcao,
						POLITICA_PECAS_OFICINA = :PoliticaPecasOficina,
						OBJETIVO_VENDA = :ObjetivoVenda,
						FIDELIDADE = :Fidelidade,
						PCT_IR_LUBRIFICANTES = :PctIrLubrificantes,
						RETEM_PIS_COFINS = :RetemPisCofins,
						FAIXA_SALARIAL_FAMILIAR = :FaixaSalarialFamiliar,
						SEGMENTO_PADRAO = :SegmentoPadrao,
						CLIFOR_INATIVO = :CliforInativo,
						PCT_IR_ACESSORIO = :PctIrAcessorio,
						PCT_IR_COMBUSTIVEL = :PctIrCombustivel,
						PCT_IR_OUTROS = :PctIrOutros,
						INDICADOR_IE = :IndicadorIe,
						FORMA_CONTATO_PREFERIDA = :FormaContatoPreferida,
						ACEITA_ALTERACAO_XML = :AceitaAlteracaoXml,
						USAR_CTRL_EXPEDICAO_FCX = :UsarCtrlExpedicaoFcx,
						INDICATIVO_CPRB_REINF = :IndicativoCprbReinf,
						CODIGOS_PAGTO_IR_REINF = :CodigosPagtoIrReinf,
						CODIGOS_PAGTO_PCC_REINF = :CodigosPagtoPccReinf,
						TIPO_SERVICO_REINF = :TipoServicoReinf,
						ENVIADO_DATALAKE = :EnviadoDatalake,
						DTA_ENVIADO_DATALAKE = :DtaEnviadoDatalake,
						INF_SOLICITACAO_SERVICO = :InfSolicitacaoServico,
						CODIGO_CFDF = :CodigoCfdf,
						RELACAO_MOTIVO_NAO_RETENCAO = :RelacaoMotivoNaoRetencao,
						FORMA_CONTATO_VENDA = :FormaContatoVenda,
						FORMA_CONTATO_POS_VENDA = :FormaContatoPosVenda,
						URL_RASTREAMENTO = :UrlRastreamento,
						CLIENTE_SELROZO = :ClienteSelrozo,
						CLIENTE_TRANSPORTADORA = :ClienteTransportadora,
						DIASFAT_RECON = :DiasfatRecon,
						DIASAVISO_RECON = :DiasavisoRecon,
						DTA_ULTIMO_ENVIO_ALVODOR = :DtaUltimoEnvioAlvodor,
						CODIGO_CLIENTE_ALVODOR = :CodigoClienteAlvodor,
						CLIENTE_RECAPAGEM_ALVODOR = :ClienteRecapagemAlvodor,
						STATUS_ENVIO_ALVODOR = :StatusEnvioAlvodor,
						DTA_ULTIMO_ENVIO_LC_ALVODOR = :DtaUltimoEnvioLcAlvodor,
						ANONIMIZADO = :Anonimizado,
						TIPO_TRANSACAO_OFICINA = :TipoTransacaoOficina,
						UTILIZA_GALRAREN = :UtilizaGalraren,
						ID_RESHOP = :IdReshop,
						CUSTOMER_ID_RESHOP = :CustomerIdReshop,
						FORNEC_SERVICO_TERCEIRO = :FornecServicoTerceiro,
						NIS_OPT_IN_AD_NEWS = :NisOptInAdNews,
						NIS_OPT_IN_DISCLAIMER_AD_NEWS = :NisOptInDisclaimerAdNews,
						NIS_OPT_IN_FINANCE = :NisOptInFinance,
						NIS_OPT_IN_DISCLAIMER_FINANCE = :NisOptInDisclaimerFinance,
						ACEITA_CONTATO_FLYCHAT = :AceitaContatoFlychat,
						EMAIL_AUTOMATICO = :EmailAutomatico,
						EH_PESSOA_OBRIGADA = :EhPessoaObrigada,
						SERVIDOR_PUBLICO = :ServidorPublico,
						EH_ME = :EhMe,
						EH_EIRELI = :EhEireli,
						TITULO_UNICO_OS_GARANTIA = :TituloUnicoOsGarantia,
						CLIENTE_CONCORRENTE = :ClienteConcorrente,
						ACEITA_WHATSAPP = :AceitaWhatsapp,
						ACEITA_MIDIAS_SOCIAIS = :AceitaMidiasSociais,
						ACEITA_SISTEMAS = :AceitaSistemas,
						ACEITA_VIDEO = :AceitaVideo,
						DTA_ENVIO_SCANIA = :DtaEnvioScania,
						POSSUI_WHATSAPP = :PossuiWhatsapp,
						APROVA_AUTO_SERVTER = :AprovaAutoServter,
						E_MAIL_CASA_ACEITA_CONTATO = :EMailCasaAceitaContato,
						E_MAIL_CASA_ACEITA_PESQUISA = :EMailCasaAceitaPesquisa,
						E_MAIL_TRAB_ACEITA_CONTATO = :EMailTrabAceitaContato,
						E_MAIL_TRAB_ACEITA_PESQUISA = :EMailTrabAceitaPesquisa,
						TELEFONE_ACEITA_CONTATO = :TelefoneAceitaContato,
						TELEFONE_ACEITA_PESQUISA = :TelefoneAceitaPesquisa,
						CELULAR_ACEITA_CONTATO = :CelularAceitaContato,
						CELULAR_ACEITA_PESQUISA = :CelularAceitaPesquisa,
						PRODUTOR_RURAL_OPT_FOLHAPAG = :ProdutorRuralOptFolhapag,
						TURFVIEW_COD_SEGMENTO = :TurfviewCodSegmento,
						TURFVIEW_COD_AREA = :TurfviewCodArea,
						TURFVIEW_NOM_AREA = :TurfviewNomArea,
						BLOQUEADO_PARA_DESCONTO = :BloqueadoParaDesconto,
						VAL_MINIMO_RETER_IRRF_CLI = :ValMinimoReterIrrfCli,
                        GRUPO_EMPRESARIAL = :GrupoEmpresarial,
                        CLASSIFICACAO_RENNOTIA = :ClassificacaoRennotia,
                        ENVIO_RENNOTIA = 'N'
					WHERE
						CLIENTE = :OriginalCliente";
            // GravaDados receives the SQL text, the request that supplies the new column values,
            // the optional transaction and identificadorRegistro, which supplies the current key.
            // Its string result is returned unchanged. When transaction keeps its default of null,
            // null is what gets forwarded.
            return GravaDados(SQLUpdate, request, transaction, identificadorRegistro);
        }

        /// <summary>
        /// Método para remover os cadastros vinculados ao cliente
        ///     Necessário executar antes de remover o(a) Fat Cliente
        /// </summary>
        /// <param name="request"></param>
        /// <param name="transaction"></param>
        private void RemoveCadastrosVinc(FatClienteRequestModel request, IDbTransaction transaction)
        {
            // Usage links that reach this customer through CLIENTE_USUARIO are deleted first.
            // Parameters come from request.Registro, so :Cliente binds to the customer being
            // removed. The same object and the same transaction feed every later statement in this
            // method.
            DbContext.Execute(@"   DELETE  FROM OFI_FICHA_PROPRIETARIO_USUARIO
                                    WHERE   CLIENTE_USUARIO = :Cliente", request.Registro, transaction, true);
            // A template whose {0} is replaced by a table name. Only the table varies and the
            // filter is always CLIENTE = :Cliente, so every table named in Movimentos needs a
            // CLIENTE column for its statement to run.
            string SQLExclusaoMov = @"  DELETE  FROM {0}
                                    WHERE   CLIENTE = :Cliente";

            // Only the keys of Movimentos are used here, and each key names a table to clear. The
            // values of the pairs are not read. If Movimentos is empty, no table is cleared in
            // this step.
            foreach (KeyValuePair<string, string> kv in Movimentos)
            {
                // Trace: for a key K the text becomes "DELETE FROM K WHERE CLIENTE = :Cliente".
                // The table name is formatted into the SQL string rather than bound as a
                // parameter, because a bind parameter cannot stand for a table name.
                DbContext.Execute(string.Format(SQLExclusaoMov, kv.Key), request.Registro, transaction, true);
            }

            // Only 'J' selects the legal-person branch. Any other Fisjur value goes to the else
            // branch and is treated as a natural person.
            if (request.Registro.Fisjur.Equals('J'))
            {
                // The sub-module is built on this module's DbContext, so its lookup and delete use
                // the same context as the statements above and receive the same transaction.
                FatPessoaJuridicaModulo fatPessoaJuridicaModulo = new FatPessoaJuridicaModulo(this.DbContext);
                // Empresa and Revenda are copied from the incoming request. Registro is read from
                // the database by customer code inside the current transaction, so the delete acts
                // on the stored legal-person row and not on values carried by the request.
                FatPessoaJuridicaRequestModel juridicaRequest = new FatPessoaJuridicaRequestModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Registro = fatPessoaJuridicaModulo.ObterPessoaJuridica(request.Registro.Cliente, transaction)
                };
                // Removes the legal-person record loaded just above, inside the same transaction
                // and before dependents are reassigned below.
                fatPessoaJuridicaModulo.ExcluiRegistroFatPessoaJuridica(juridicaRequest, transaction);
            }
            else
            {
                // Same pattern as the legal-person branch: a natural-person sub-module built on
                // the shared DbContext, so its work stays in the caller's transaction.
                FatPessoaFisicaModulo fatPessoaFisicaModulo = new FatPessoaFisicaModulo(this.DbContext);
                // Registro is loaded by customer code within the transaction. The delete therefore
                // works on the stored natural-person row, while Empresa and Revenda still come
                // from the request.
                FatPessoaFisicaRequestModel fisicaDTO = new FatPessoaFisicaRequestModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Registro = fatPessoaFisicaModulo.ObterPessoaFisica(request.Registro.Cliente, transaction)
                };
                // Removes the natural-person record found above. Like the legal-person branch,
                // this happens before the dependents update that closes the method.
                fatPessoaFisicaModulo.ExcluiRegistroFatPessoaFisica(fisicaDTO, transaction);
            }

            // Any customer whose titular is the one being removed becomes its own titular.
            // Example: removing customer 500 while customer 501 has CLIENTE_TITULAR 500 leaves 501
            // with CLIENTE_TITULAR 501 and TIPO_DEPENDENTE 'T'. The row for 500 itself also
            // matches if its CLIENTE_TITULAR is 500, so it keeps that value and gets 'T'. This
            // runs last, and the customer row is still present because this method never deletes
            // it.
            DbContext.Execute(@"   UPDATE  FAT_CLIENTE
                                    SET     CLIENTE_TITULAR = CLIENTE,
                                            TIPO_DEPENDENTE = 'T'
                                    WHERE   CLIENTE_TITULAR = :Cliente", request.Registro, transaction, true);
        }
    }
}
