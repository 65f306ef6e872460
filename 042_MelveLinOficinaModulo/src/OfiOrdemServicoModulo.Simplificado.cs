/*
 * Reads and writes rows of OFI_ORDEM_SERVICO, each addressed by company, dealership and order
 * number, by passing Oracle-style colon-named SQL to the inherited DbContext member together with
 * a parameter object whose member names match the placeholders. ObterOrdemServicoSimplificado and
 * AtualizaOrdemServicoSimplificado form a pair for read-modify-write over one shared column list.
 * The quality-control methods touch only their own columns: GravaDtaInicioCQ stamps a start,
 * ObterDtaInicioCQ reads it back, and EncerraControleQualidade stamps an end and a user.
 * ObterSituacaoOs finds an order's status by customer contact. All methods except the full update
 * accept an optional transaction, which lets several of these calls share one unit of work.
 */
using Dapper;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo : BaseModulo, IOfiOrdemServicoModulo
    {
        /// <summary>
        /// Reads one service order by company, dealership and order number into
        /// OfiOrdemServicoModel. Pass the caller's transaction to see uncommitted changes made
        /// inside it.
        /// </summary>
        public OfiOrdemServicoModel ObterOrdemServicoSimplificado(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // Each column is aliased to the exact model property name so Dapper can map it by
            // name. Keep aliases and property names identical when adding columns, including odd
            // spellings such as UsuaReabteruraOS.
            string sql = @" Select  EMPRESA Empresa,
                                            REVENDA Revenda,
                                            NRO_OS NroOS,
                                            CONTATO Contato,
                                            SITUACAO_OS SituacaoOS,
                                            SITUACAO_LANCAMENTO SituacaoLancamento,
                                            DTA_EMISSAO DtaEmissao,
                                            COALESCE(DTA_HORA_ENCERRAMENTO, DTA_ENCERRAMENTO) DtaEncerramento,
                                            DTA_CONCLUSAO DtaConclusao,
                                            DTA_PROMETIDA DtaPrometida,
                                            CATEGORIA_OS CategoriaOS,
                                            NRO_PRISMA NroPrisma,
                                            COR_PRISMA CorPrisma,
                                            NRO_VIRADA NroVirada,
                                            KILOMETRAGEM Kilometragem,
                                            VAL_FRANQUIA ValFranquia,
                                            DESCONTO_FRANQUIA DescontoFranquia,
                                            OBSERVACAO_PADRAO ObservacaoPadrao,
                                            FONTE_PAGADORA FontePagadora,
                                            TIPO_SERVICO_RALRETOR TipoServicoRalretor,
                                            SERVICO_EXTERNO ServicoExterno,
                                            SERVICO_INTERNO ServicoInterno,
                                            SERVICO_GARANTIA ServicoGarantia,
                                            SERVICO_REVISAO ServicoRevisao,
                                            DTA_FIM_EXTERNO DtaFimExterno,
                                            DTA_FIM_INTERNO DtaFimInterno,
                                            DTA_FIM_GARANTIA DtaFimGarantia,
                                            DTA_FIM_REVISAO DtaFimRevisao,
                                            DTA_FIM_FRANQUIA DtaFimFranquia,
                                            SITUACAO_FRANQUIA SituacaoFranquia,
                                            NIVEL_COMBUSTIVEL NivelCombustivel,
                                            BRIRAZO_PECA BrirazoPeca,
                                            PROXIMO_SERVICO ProximoServico,
                                            DEPARTAMENTO_DEBITO DepartamentoDebito,
                                            SIT_GARANTIA SitGarantia,
                                            OBSERVACAO Observacao,
                                            CUPOM_REVISAO_LORNEREN CupomRevisaoLorneren,
                                            DTA_NF_REVISAO_LORNEREN DtaNFRevisaoLorneren,
                                            CONTATO_NFREVISAO_LORNEREN ContatoNFRevisaoLorneren,
                                            MOTIVO_CANCELAMENTO MotivoCancelamento,
                                            NRO_NFENTSERV NroNFENTSERV,
                                            GEROU_NFDESCLIVR_GARANTIA GerouNFDESCLIVRGarantia,
                                            VAL_PREVISTO_SERVICO ValPrevistoServico,
                                            OS_JA_ENVIADA_GM OSJaEnviadaGM,
                                            RG_GARANTIA RGGarantia,
                                            TEM_CONTRATO TemContrato,
                                            TIPO_MANUTENCAO TipoManutencao,
                                            OS_RECEITA OSReceita,
                                            PRIORIDADE_VEICULO PrioridadeVeiculo,
                                            OBSERVACAO_OFICINA ObservacaoOficina,
                                            DTA_INICIO_TESTE DtaInicioTeste,
                                            DTA_FINAL_TESTE DtaFinalTeste,
                                            USU_RESPONSAVEL_TESTE UsuResponsavelTeste,
                                            CERTIF_USADOS_VW CertifUsadosVW,
                                            FONTE_PAGADORA_EXT FontePagadoraEXT,
                                            FONTE_PAGADORA_REV FontePagadoraREV,
                                            FONTE_PAGADORA_INT FontePagadoraINT,
                                            FONTE_PAGADORA_GAR FontePagadoraGAR,
                                            VALOR_VEICULO_NFVEIC ValorVeiculoNFVeic,
                                            TIPOOS_FORDCAM TipoOsFordCam,
                                            NUMEROBO_FORDCAM NumeroboFordcam,
                                            MOTIVOOS_FORDCAM MotivoosFordcam,
                                            EMITE_CUPOM_ECANCELA EmiteCupomEcancela,
                                            VEICULO_ENTREGUE VeiculoEntregue,
                                            DTA_ENTREGA_VEICULO DtaEntregaVeiculo,
                                            AREA_ATUACAO AreaAtuacao,
                                            RESPONSAVEL_VEICULO ResponsavelVeiculo,
                                            NUMERO_COTEC NumeroCotec,
                                            NUMERO_CTS NumeroCTS,
                                            KM_SAIDA KmSaida,
                                            RETIRADO_ENTREGUE RetiradoEntregue,
                                            MOTIVO_OS MotivoOS,
                                            REVENDA_DEBITO RevendaDebito,
                                            NFVEICULO_OSINT NFVeiculoOSINT,
                                            USUARIO_AUTORIZANTE_OS_E UsuarioAutorizanteOSE,
                                            USUARIO_AUTORIZANTE_OS_I UsuarioAutorizanteOSI,
                                            USUARIO_AUTORIZANTE_OS_G UsuarioAutorizanteOSG,
                                            USUARIO_AUTORIZANTE_OS_R UsuarioAutorizanteOSR,
                                            OS_RETRABALHO OSRetrabalho,
                                            OS_SERV_EXPRESSO OSServExpresso,
                                            DTA_ALTERACAO_DBM DtaAlteracaoDBM,
                                            ENVIADO_DBM EnviadoDBM,
                                            CONDICAOPAG_DIFERENTE CondicaoPagDiferente,
                                            VAL_FRANQUIA_PECAS ValFranquiaPecas,
                                            VAL_FRANQUIA_SERVICOS ValFranquiaServicos,
                                            DTA_ULTIMA_ALTERACAO DtaUltimaAlteracao,
                                            PECA_CAUSADORA PecaCausadora,
                                            CD_GRUPO_ISS_LORNEREN CDGrupoISSLorneren,
                                            CD_SUBGRUPO_ISS_LORNEREN CDSubgrupoISSLorneren,
                                            CD_SINTOMA_ISS_LORNEREN CDSintomaISSLorneren,
                                            USU_FECHAMENTO_EXT UsuFechamentoEXT,
                                            USU_FECHAMENTO_GAR UsuFechamentoGAR,
                                            USU_FECHAMENTO_REV UsuFechamentoREV,
                                            USU_FECHAMENTO_INT UsuFechamentoINT,
                                            USU_FECHAMENTO_FRANQUIA UsuFechamentoFranquia,
                                            DTA_FECHAMENTO_EXT DtaFechamentoEXT,
                                            DTA_FECHAMENTO_GAR DtaFechamentoGAR,
                                            DTA_FECHAMENTO_REV DtaFechamentoREV,
                                            DTA_FECHAMENTO_INT DtaFechamentoINT,
                                            DTA_FECHAMENTO_FRANQUIA DtaFechamentoFranquia,
                                            USU_CANCELAMENTO_OS UsuCancelamentoOS,
                                            DTA_CANCELAMENTO_OS DtaCancelamentoOS,
                                            WARRANTY_STATUS WarrantyStatus,
                                            INDICADOR_BREAKDOWN IndicadorBreakDown,
                                            CORTESIA_ILS CortesiaILS,
                                            CLAIM_NO_ILS ClaimNOILS,
                                            ATUALIZADO_SAGA_ILS AtualizadoSagaILS,
                                            GARANTIA_BALCAO_ILS GarantiaBalcaoILS,
                                            TRABALHO_FOI_FEITO TrabalhoFoiFeito,
                                            PRIMEIRO_TESTE_RODAGEM PrimeiroTesteRodagem,
                                            DTA_PRIMEIRO_TESTE DtaPrimeiroTeste,
                                            RESPONSAVEL_PRIMEIRO_TESTE ResponsavelPrimeiroTeste,
                                            SEGUNDO_TESTE_RODAGEM SegundoTesteRodagem,
                                            DTA_SEGUNDO_TESTE DtaSegundoTeste,
                                            RESPONSAVEL_SEGUNDO_TESTE ResponsavelSegundoTeste,
                                            VEICULO_LIMPO VeiculoLimpo,
                                            TECNICO_RESP TecnicoResp,
                                            DTA_TECNICO_RESP DtaTecnicoResp,
                                            WARRANTY_STATUS_REVISAO WarrantyStatusRevisao,
                                            ULTIMO_ENVIO_ILS UltimoEnvioILS,
                                            DTA_PREVISTA_INI_SERVICO DtaPrevistaIniServico,
                                            DTA_EFETIVA_INI_SERVICO DtaEfetivaIniServico,
                                            DTA_AUTORIZACAO_RENAULT DtaAutorizacaoRenault,
                                            CLIENTE_APROVA_ORCAMENTO ClienteAprovaOrcamento,
                                            MECANICO_COTECH MecanicoCotech,
                                            SERVICO_MOBILIDADE ServicoMobilidade,
                                            TRANSACAO_EXTERNA TransacaoExterna,
                                            TRANSACAO_REVISAO TransacaoRevisao,
                                            TRANSACAO_GARANTIA TransacaoGarantia,
                                            TRANSACAO_INTERNA TransacaoInterna,
                                            MOTIVO_RETRABALHO MotivoRetrabalho,
                                            AGUARDA_AUTORIZ_MONTADORA AguardaAutorizMontadora,
                                            AGUARDA_AUTORIZ_CLIENTE AguardaAutorizCliente,
                                            ENVIADO_SAGA_ILS EnviadoSagaILS,
                                            NUMERO_REVISAO_YAMAHA NumeroRevisaoYamaha,
                                            CONTRATO_MVP ContratoMVP,
                                            PER_RENTABILIDADE_PECAS PerRentabilidadePecas,
                                            CODIGO_SIEBEL CodigoSiebel,
                                            NRO_TICKET NroTicket,
                                            OS_ORIGEM OSOrigem,
                                            SERVICO_ORIGEM ServicoOrigem,
                                            SITUACAO_XENTRY SituacaoXentry,
                                            DTA_HORA_ENCERRAMENTO DtaHoraEncerramento,
                                            USU_REABERTURA_OS UsuaReabteruraOS,
                                            DTA_REABERTURA_OS DtaReaberturaOS,
                                            DEPARTAMENTO_FRANQUIA_PECAS DepartamentoFranquiaPecas,
                                            DEPARTAMENTO_FRANQUIA_OFICINA DepartamentoFranquiaOficina,
                                            CTRL_EMISSAO_TIPO CtrlEmissaoTipo,
                                            ID_PAYHUB_EXTERNO IDPayhubExterno,
                                            ID_PAYHUB_INTERNO IDPayhubInterno,
                                            ID_PAYHUB_GARANTIA IDPayhubGarantia,
                                            ID_PAYHUB_REVISAO IDPayhubRevisao,
                                            DTA_PROMETIDA_ORIGINAL DtaPrometidaOriginal,
                                            QTD_ALTERACAO_DTA_PROMETIDA QtdAlteracaoDtaPrometida,
                                            ORDEM_PRODUCAO OrdemProducao,
                                            NRO_CHECKIN NroCheckin,
                                            VEICULO_IMOBILIZADO VeiculoImobilizado,
                                            OS_RECAPAGEM_ALVODOR OsRecapagemAlvodor,
                                            ACOMPANHAMENTO Acompanhamento,
                                            SERVICO_PMS_SCANIA ServicoPmsScania,
                                            DTA_FIM_PMS_SCANIA DtaFimPmsScania,
                                            USUARIO_AUTORIZANTE_OS_PMS_SCA UsuarioAutorizanteOSPmsSca,
                                            USU_FECHAMENTO_PMS_SCANIA UsuFechamentoPmsScania,
                                            DTA_FECHAMENTO_PMS_SCANIA DtaFechamentoPmsScania,
                                            AGREGA_DESAGREGA AgregaDesagrega
                                    From OFI_ORDEM_SERVICO OOS
                                    Where OOS.EMPRESA = :empresa
                                        and OOS.REVENDA = :revenda
                                        and OOS.NRO_OS = :nroOs";

            // The key is the composite of company, dealership and order number, so at most one row
            // is expected.
            return DbContext.Obter<OfiOrdemServicoModel>(sql,
                                      new { empresa, revenda, nroOs },
                                      transaction);
        }

        /// <summary>
        /// Updates one service order, keyed by Empresa, Revenda and NroOS from the request. A
        /// request whose key matches no row changes nothing and raises no error here.
        /// </summary>
        public void AtualizaOrdemServicoSimplificado(OfiOrdemServicoModel request)
        {
            // Every listed column is overwritten from the model, including nulls. A caller that
            // fills only a few properties will blank the rest. Read the order with
            // ObterOrdemServicoSimplificado first and change only what is needed. The column list
            // must stay in step with the SELECT above, or fields will be lost on a
            // read-modify-write.
            string sql = @"UPDATE OFI_ORDEM_SERVICO 
                            SET EMPRESA = :Empresa,
                                REVENDA = :Revenda,
                                NRO_OS = :NroOS,
                                CONTATO = :Contato,
                                SITUACAO_OS = :SituacaoOS,
                                SITUACAO_LANCAMENTO = :SituacaoLancamento,
                                DTA_EMISSAO = :DtaEmissao,
                                DTA_ENCERRAMENTO = :DtaEncerramento,
                                DTA_CONCLUSAO = :DtaConclusao,
                                DTA_PROMETIDA = :DtaPrometida,
                                CATEGORIA_OS = :CategoriaOS,
                                NRO_PRISMA = :NroPrisma,
                                COR_PRISMA = :CorPrisma,
                                NRO_VIRADA = :NroVirada,
                                KILOMETRAGEM = :Kilometragem,
                                VAL_FRANQUIA = :ValFranquia,
                                DESCONTO_FRANQUIA = :DescontoFranquia,
                                OBSERVACAO_PADRAO = :ObservacaoPadrao,
                                FONTE_PAGADORA = :FontePagadora,
                                TIPO_SERVICO_RALRETOR = :TipoServicoRalretor,
                                SERVICO_EXTERNO = :ServicoExterno,
                                SERVICO_INTERNO = :ServicoInterno,
                                SERVICO_GARANTIA = :ServicoGarantia,
                                SERVICO_REVISAO = :ServicoRevisao,
                                DTA_FIM_EXTERNO = :DtaFimExterno,
                                DTA_FIM_INTERNO = :DtaFimInterno,
                                DTA_FIM_GARANTIA = :DtaFimGarantia,
                                DTA_FIM_REVISAO = :DtaFimRevisao,
                                DTA_FIM_FRANQUIA = :DtaFimFranquia,
                                SITUACAO_FRANQUIA = :SituacaoFranquia,
                                NIVEL_COMBUSTIVEL = :NivelCombustivel,
                                BRIRAZO_PECA = :BrirazoPeca,
                                PROXIMO_SERVICO = :ProximoServico,
                                DEPARTAMENTO_DEBITO = :DepartamentoDebito,
                                SIT_GARANTIA = :SitGarantia,
                                OBSERVACAO = :Observacao,
                                CUPOM_REVISAO_LORNEREN = :CupomRevisaoLorneren,
                                DTA_NF_REVISAO_LORNEREN = :DtaNFRevisaoLorneren,
                                CONTATO_NFREVISAO_LORNEREN = :ContatoNFRevisaoLorneren,
                                MOTIVO_CANCELAMENTO = :MotivoCancelamento,
                                NRO_NFENTSERV = :NroNFENTSERV,
                                GEROU_NFDESCLIVR_GARANTIA = :GerouNFDESCLIVRGarantia,
                                VAL_PREVISTO_SERVICO = :ValPrevistoServico,
                                OS_JA_ENVIADA_GM = :OSJaEnviadaGM,
                                RG_GARANTIA = :RGGarantia,
                                TEM_CONTRATO = :TemContrato,
                                TIPO_MANUTENCAO = :TipoManutencao,
                                OS_RECEITA = :OSReceita,
                                PRIORIDADE_VEICULO = :PrioridadeVeiculo,
                                OBSERVACAO_OFICINA = :ObservacaoOficina,
                                DTA_INICIO_TESTE = :DtaInicioTeste,
                                DTA_FINAL_TESTE = :DtaFinalTeste,
                                USU_RESPONSAVEL_TESTE = :UsuResponsavelTeste,
                                CERTIF_USADOS_VW = :CertifUsadosVW,
                                FONTE_PAGADORA_EXT = :FontePagadoraEXT,
                                FONTE_PAGADORA_REV = :FontePagadoraREV,
                                FONTE_PAGADORA_INT = :FontePagadoraINT,
                                FONTE_PAGADORA_GAR = :FontePagadoraGAR,
                                VALOR_VEICULO_NFVEIC = :ValorVeiculoNFVeic,
                                TIPOOS_FORDCAM = :TipoOsFordCam,
                                NUMEROBO_FORDCAM = :NumeroboFordcam,
                                MOTIVOOS_FORDCAM = :MotivoosFordcam,
                                EMITE_CUPOM_ECANCELA = :EmiteCupomEcancela,
                                VEICULO_ENTREGUE = :VeiculoEntregue,
                                DTA_ENTREGA_VEICULO = :DtaEntregaVeiculo,
                                AREA_ATUACAO = :AreaAtuacao,
                                RESPONSAVEL_VEICULO = :ResponsavelVeiculo,
                                NUMERO_COTEC = :NumeroCotec,
                                NUMERO_CTS = :NumeroCTS,
                                KM_SAIDA = :KmSaida,
                                RETIRADO_ENTREGUE = :RetiradoEntregue,
                                MOTIVO_OS = :MotivoOS,
                                REVENDA_DEBITO = :RevendaDebito,
                                NFVEICULO_OSINT = :NFVeiculoOSINT,
                                USUARIO_AUTORIZANTE_OS_E = :UsuarioAutorizanteOSE,
                                USUARIO_AUTORIZANTE_OS_I = :UsuarioAutorizanteOSI,
                                USUARIO_AUTORIZANTE_OS_G = :UsuarioAutorizanteOSG,
                                USUARIO_AUTORIZANTE_OS_R = :UsuarioAutorizanteOSR,
                                OS_RETRABALHO = :OSRetrabalho,
                                OS_SERV_EXPRESSO = :OSServExpresso,
                                DTA_ALTERACAO_DBM = :DtaAlteracaoDBM,
                                ENVIADO_DBM = :EnviadoDBM,
                                CONDICAOPAG_DIFERENTE = :CondicaoPagDiferente,
                                VAL_FRANQUIA_PECAS = :ValFranquiaPecas,
                                VAL_FRANQUIA_SERVICOS = :ValFranquiaServicos,
                                DTA_ULTIMA_ALTERACAO = :DtaUltimaAlteracao,
                                PECA_CAUSADORA = :PecaCausadora,
                                CD_GRUPO_ISS_LORNEREN = :CDGrupoISSLorneren,
                                CD_SUBGRUPO_ISS_LORNEREN = :CDSubgrupoISSLorneren,
                                CD_SINTOMA_ISS_LORNEREN = :CDSintomaISSLorneren,
                                USU_FECHAMENTO_EXT = :UsuFechamentoEXT,
                                USU_FECHAMENTO_GAR = :UsuFechamentoGAR,
                                USU_FECHAMENTO_REV = :UsuFechamentoREV,
                                USU_FECHAMENTO_INT = :UsuFechamentoINT,
                                USU_FECHAMENTO_FRANQUIA = :UsuFechamentoFranquia,
                                DTA_FECHAMENTO_EXT = :DtaFechamentoEXT,
                                DTA_FECHAMENTO_GAR = :DtaFechamentoGAR,
                                DTA_FECHAMENTO_REV = :DtaFechamentoREV,
                                DTA_FECHAMENTO_INT = :DtaFechamentoINT,
                                DTA_FECHAMENTO_FRANQUIA = :DtaFechamentoFranquia,
                                USU_CANCELAMENTO_OS = :UsuCancelamentoOS,
                                DTA_CANCELAMENTO_OS = :DtaCancelamentoOS,
                                WARRANTY_STATUS = :WarrantyStatus,
                                INDICADOR_BREAKDOWN = :IndicadorBreakDown,
                                CORTESIA_ILS = :CortesiaILS,
                                CLAIM_NO_ILS = :ClaimNOILS,
                                ATUALIZADO_SAGA_ILS = :AtualizadoSagaILS,
                                GARANTIA_BALCAO_ILS = :GarantiaBalcaoILS,
                                TRABALHO_FOI_FEITO = :TrabalhoFoiFeito,
                                PRIMEIRO_TESTE_RODAGEM = :PrimeiroTesteRodagem,
                                DTA_PRIMEIRO_TESTE = :DtaPrimeiroTeste,
                                RESPONSAVEL_PRIMEIRO_TESTE = :ResponsavelPrimeiroTeste,
                                SEGUNDO_TESTE_RODAGEM = :SegundoTesteRodagem,
                                DTA_SEGUNDO_TESTE = :DtaSegundoTeste,
                                RESPONSAVEL_SEGUNDO_TESTE = :ResponsavelSegundoTeste,
                                VEICULO_LIMPO = :VeiculoLimpo,
                                TECNICO_RESP = :TecnicoResp,
                                DTA_TECNICO_RESP = :DtaTecnicoResp,
                                WARRANTY_STATUS_REVISAO = :WarrantyStatusRevisao,
                                ULTIMO_ENVIO_ILS = :UltimoEnvioILS,
                                DTA_PREVISTA_INI_SERVICO = :DtaPrevistaIniServico,
                                DTA_EFETIVA_INI_SERVICO = :DtaEfetivaIniServico,
                                DTA_AUTORIZACAO_RENAULT = :DtaAutorizacaoRenault,
                                CLIENTE_APROVA_ORCAMENTO = :ClienteAprovaOrcamento,
                                MECANICO_COTECH = :MecanicoCotech,
                                SERVICO_MOBILIDADE = :ServicoMobilidade,
                                TRANSACAO_EXTERNA = :TransacaoExterna,
                                TRANSACAO_REVISAO = :TransacaoRevisao,
                                TRANSACAO_GARANTIA = :TransacaoGarantia,
                                TRANSACAO_INTERNA = :TransacaoInterna,
                                MOTIVO_RETRABALHO = :MotivoRetrabalho,
                                AGUARDA_AUTORIZ_MONTADORA = :AguardaAutorizMontadora,
                                AGUARDA_AUTORIZ_CLIENTE = :AguardaAutorizCliente,
                                ENVIADO_SAGA_ILS = :EnviadoSagaILS,
                                NUMERO_REVISAO_YAMAHA = :NumeroRevisaoYamaha,
                                CONTRATO_MVP = :ContratoMVP,
                                PER_RENTABILIDADE_PECAS = :PerRentabilidadePecas,
                                CODIGO_SIEBEL = :CodigoSiebel,
                                NRO_TICKET = :NroTicket,
                                OS_ORIGEM = :OSOrigem,
                                SERVICO_ORIGEM = :ServicoOrigem,
                                SITUACAO_XENTRY = :SituacaoXentry,
                                DTA_HORA_ENCERRAMENTO = :DtaHoraEncerramento,
                                USU_REABERTURA_OS = :UsuaReabteruraOS,
                                DTA_REABERTURA_OS = :DtaReaberturaOS,
                                DEPARTAMENTO_FRANQUIA_PECAS = :DepartamentoFranquiaPecas,
                                DEPARTAMENTO_FRANQUIA_OFICINA = :DepartamentoFranquiaOficina,
                                CTRL_EMISSAO_TIPO = :CtrlEmissaoTipo,
                                ID_PAYHUB_EXTERNO = :IDPayhubExterno,
                                ID_PAYHUB_INTERNO = :IDPayhubInterno,
                                ID_PAYHUB_GARANTIA = :IDPayhubGarantia,
                                ID_PAYHUB_REVISAO = :IDPayhubRevisao,
                                DTA_PROMETIDA_ORIGINAL = :DtaPrometidaOriginal,
                                QTD_ALTERACAO_DTA_PROMETIDA = :QtdAlteracaoDtaPrometida,
                                ORDEM_PRODUCAO = :OrdemProducao,
                                NRO_CHECKIN = :NroCheckin,
                                VEICULO_IMOBILIZADO = :VeiculoImobilizado,
                                OS_RECAPAGEM_ALVODOR = :OsRecapagemAlvodor,
                                ACOMPANHAMENTO = :Acompanhamento,
                                SERVICO_PMS_SCANIA = :ServicoPmsScania,
                                DTA_FIM_PMS_SCANIA = :DtaFimPmsScania,
                                USUARIO_AUTORIZANTE_OS_PMS_SCA = :UsuarioAutorizanteOSPmsSca,
                                USU_FECHAMENTO_PMS_SCANIA = :UsuFechamentoPmsScania,
                                DTA_FECHAMENTO_PMS_SCANIA = :DtaFechamentoPmsScania,
                                AGREGA_DESAGREGA = :AgregaDesagrega
                            WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                AND NRO_OS = :NroOS ";
            
            // The model itself is the parameter object. Each :Name placeholder binds to the
            // property of the same name, so renaming a model property breaks the binding. This
            // call takes no transaction, so it runs outside any transaction the caller holds.
            DbContext.Execute(sql,
                                      request);
        }
        /// <summary>
        /// Returns when quality control started for the order. Null means it has not started or the
        /// order does not exist; this method does not tell the two apart.
        /// </summary>
        public DateTime? ObterDtaInicioCQ(int Empresa, int Revenda, int NroOs, IDbTransaction transaction = null)
        {
            // The query reads only DTA_INICIO_CQ, which is absent from both the full SELECT and
            // the full UPDATE. Among the methods here, only this one reads the quality-control
            // start. The anonymous object's members take their names from the method parameters,
            // Empresa, Revenda and NroOs, and these match the :Empresa, :Revenda and :NroOs
            // placeholders. Renaming a parameter without renaming its placeholder breaks the
            // binding. Passing the same transaction that GravaDtaInicioCQ used lets a caller see a
            // start stamp that has not yet been committed.
            string sql = @"
                        select DTA_INICIO_CQ 
                            from OFI_ORDEM_SERVICO
                            where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and NRO_OS = :NroOs
                        ";

            // The result is nullable so that an unset DTA_INICIO_CQ is not turned into
            // DateTime.MinValue.
            return DbContext.ObterScalar<DateTime?>(sql, new { Empresa, Revenda, NroOs }, transaction);

        }
        /// <summary>
        /// Stamps the quality-control start with the current time and returns the number of rows
        /// updated. 0 means no order matched the key. Calling it again overwrites an earlier start
        /// date. Check ObterDtaInicioCQ first if the first start must be kept.
        /// </summary>
        public int GravaDtaInicioCQ(int Empresa, int Revenda, int NroOs, IDbTransaction transaction = null)
        {
            // The :DtaInicio placeholder binds to the member named DtaInicio in the parameter
            // object, so the two names must match. DTA_INICIO_CQ is not in the column list of
            // AtualizaOrdemServicoSimplificado. A later full-record update therefore neither
            // writes nor clears this stamp, even when the model came from a read taken before the
            // stamp. If a caller's transaction is passed, the stamp commits or rolls back together
            // with the caller's other changes in that transaction.
            string sql = @"
                            update OFI_ORDEM_SERVICO
                                set DTA_INICIO_CQ = :DtaInicio
                                where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NRO_OS = :NroOs
                            ";

            // DateTime.Now is the application server's local clock, not the database clock. Start
            // and end stamps therefore share one time source only when written by the same server
            // setup.
            return DbContext.Execute(sql, new { Empresa, Revenda, NroOs, DtaInicio = DateTime.Now }, transaction);
        }

        /// <summary>
        /// Returns the SITUACAO_OS of a customer's order, identified by Contato within one company
        /// and dealership. A null result means no matching row or a null status. Pass NroOs to
        /// narrow the lookup to one order.
        /// </summary>
        public int? ObterSituacaoOs(int Empresa, int Revenda, long Contato, int NroOs = -1, IDbTransaction transaction = null)
        {
            // The try block covers both building the SQL string and running it, so a failure from
            // DbContext is reported the same way as any other. For example, Empresa 1, Revenda 2
            // and Contato 500 with NroOs left at -1 filter on three columns only. The same call
            // with NroOs 0 adds a fourth filter, NRO_OS = 0. Contato is a long while the other
            // keys are int, so a contact value above the int range still binds unchanged. The
            // status comes back as int? and is not validated here.
            try
            {
                // The base filter ends after CONTATO so an optional order-number clause can be
                // appended with a leading AND.
                string sql = @"
                SELECT 
                    SITUACAO_OS
                FROM
                    OFI_ORDEM_SERVICO
                WHERE
                    EMPRESA = :Empresa
                AND REVENDA = :Revenda
                AND CONTATO = :Contato
                ";
                // NroOs defaults to -1, meaning "any order". Zero or any positive number adds the
                // order filter. Without it the lookup matches every order of that customer in the
                // company and dealership, so which order's status comes back is not fixed by this
                // SQL.
                if (NroOs > -1)
                {
                    // The leading space keeps the appended clause apart from the last filter line
                    // however the base text ends. With NroOs 1234 the final filter reads EMPRESA,
                    // REVENDA, CONTATO and then AND NRO_OS = :NroOs, which binds 1234. With NroOs
                    // -1 this line is skipped, and the bound value -1 has no placeholder to fill.
                    // Any further optional filter must also be appended with a leading space and
                    // AND, and it must come after this one or follow the same pattern.
                    sql += " AND NRO_OS = :NroOs";
                }

                // NroOs is always in the parameter object, even when the SQL has no :NroOs
                // placeholder. The same anonymous object serves both forms of the query.
                return DbContext.ObterScalar<int?>(sql, new { Empresa, Revenda, Contato, NroOs }, transaction);
            }
            catch (Exception ex)
            {

                // Any failure in building or running the query surfaces as a BeltaroException
                // carrying a fixed message plus the inner message. The original exception object
                // is not attached, only its message and a new stack trace captured here.
                throw new BeltaroException("Erro ao obter dados da O.S.", ex.Message, new StackTrace(true));
            }
        }
        /// <summary>
        /// Closes quality control by stamping the end time and the user who closed it. Returns the
        /// number of rows updated, 0 when the key matches nothing. A null UsuarioCQ writes a null
        /// user. Nothing here requires DTA_INICIO_CQ to be set first.
        /// </summary>
        public int EncerraControleQualidade(int Empresa, int Revenda, int? UsuarioCQ, int NroOs, IDbTransaction transaction = null)
        {
            // DTA_FINAL_CQ and USUARIO_FINAL_CQ change in a single statement, so a row never gets
            // an end time without the matching user value from this call. Neither column is in the
            // full SELECT or full UPDATE, so AtualizaOrdemServicoSimplificado leaves them
            // untouched. In the method signature, UsuarioCQ comes before NroOs. For example,
            // EncerraControleQualidade(1, 2, 77, 1234) closes order 1234 for user 77, and swapping
            // the last two values closes order 77 instead. Calling the method again overwrites
            // both the earlier end time and the earlier user.
            string sql = @"
                                update
                                  OFI_ORDEM_SERVICO
                                set
                                  DTA_FINAL_CQ = :DtaFinal 
                                  , USUARIO_FINAL_CQ = :UsuarioCQ
                                where
                                  EMPRESA = :Empresa
                                  and REVENDA = :Revenda
                                  and NRO_OS = :NroOs
                                ";
            // The end time comes from the same local clock as GravaDtaInicioCQ. For an order
            // stamped 09:15 at start and 10:40 at end, the stored quality-control span is 85
            // minutes.
            return DbContext.Execute(sql, new { Empresa, Revenda, UsuarioCQ, NroOs, DtaFinal = DateTime.Now }, transaction);

        }
    }
}
