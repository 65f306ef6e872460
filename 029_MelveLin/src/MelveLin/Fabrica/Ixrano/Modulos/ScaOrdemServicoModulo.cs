/*
 * Reads workshop service-order and appointment data and links it to SCA_OFI_ATENDIMENTO for
 * work-order and warranty flows. Most methods build SQL with named parameters and pass it, with an
 * anonymous or model object, to the inherited DbContext, which fills a DTO by matching the column
 * aliases to its property names. SelRegistroOrdemServico and SelRegistroSolicitacoesOrdemServico
 * do not run their queries: they return SQL text with the filter values already written in.
 * AtualizaIdOS is the only method that writes. It updates WORKORDER_ID on an existing attendance
 * row, or takes a new sequence number and hands the insert to ScaOfiAtendimentoModulo.
 * ObterListaItensOrdemServico switches item-code syntax between Oracle and SQL Server.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Every query here runs through the DbContext inherited from BaseModulo.
    /// </summary>
    public class ScaOrdemServicoModulo : BaseModulo
    {
        /// <summary>
        /// Used only by AtualizaIdOS to insert a new SCA_OFI_ATENDIMENTO row when no row matches
        /// SeqAtendimento.
        /// </summary>
        private readonly ScaOfiAtendimentoModulo scaOfiAtendimentoModulo = new ScaOfiAtendimentoModulo();
        /// <summary>
        /// Supplies the next SEQ_ATENDIMENTO value for that insert.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();

        #region Busca Registros Pai - Consultas
        #region CH1361556 - Sistêmico / Função - Vincular WO ao Atendimento
        /// <summary>
        /// Obtém OS por meio do sequencia da ScaOsEnviar
        /// </summary>
        public ScaOfiAtendimentoModel SelecionaOrdemServico(long sequencia)
        {
            // Joins the send-queue row to its attendance by EMPRESA/REVENDA/CONTATO. NroOs prefers
            // the value stored on the attendance and falls back to the service order through the
            // left join. Example: os.NRO_OS null and oos.NRO_OS 123 gives 123. An attendance with
            // no service order still returns a row, with NroOs null if both values are null.
            string sql = @"select os.EMPRESA as Empresa,
                                os.REVENDA as Revenda,
                                COALESCE(os.NRO_OS, oos.NRO_OS) as NroOs,                    
                                os.WORKORDER_ID as WorkorderId
                           from SCA_OS_ENVIAR en
	                      inner join SCA_OFI_ATENDIMENTO os on (os.EMPRESA = en.EMPRESA
		                                                    and os.REVENDA = en.REVENDA
		                                                    and os.CONTATO = en.CONTATO)
                           left join OFI_ORDEM_SERVICO oos on (oos.EMPRESA = os.EMPRESA
                                                           and oos.REVENDA = os.REVENDA
                                                           and oos.CONTATO = os.CONTATO)
                          where en.SEQUENCIA = :sequencia";
            // The anonymous object's property name sequencia binds to :sequencia.
            return DbContext.Obter<ScaOfiAtendimentoModel>(sql, new { sequencia });
        }
        #endregion CH1361556 - Sistêmico / Função - Vincular WO ao Atendimento

        /// <summary>
        /// Returns the timing and mileage fields for the service order named in OSenviar, looked up
        /// by dealer keys and NRO_OS.
        /// </summary>
        public ScaOrdemServicoDadosResult SelecionaOrdemServicoDados(ScaOsEnviarModel OSenviar)
        {
            // ActualPickupTime uses DTA_HORA_ENCERRAMENTO, then DTA_ENCERRAMENTO. If both are
            // null, it uses OSenviar.DtaLog, but only when SITUACAO_LANCAMENTO is 'F' or any
            // service counter is above 1; otherwise it is null. DtaLog is written into the SQL as
            // a date literal formatted by CNPUtils.DataHoraPSql for the connected database.
            // Example: both closing dates null, SITUACAO_LANCAMENTO not 'F' and SERVICO_INTERNO 2
            // gives DtaLog. SERVICO_INTERNO 1 with the other counters at 1 or less gives null.
            var sql = $@"select soa.WORKORDER_ID as WorkOrderId,
                                oa.DTA_PREVISTA as AgreedDropOffTime, 
	                            oa.DTA_AGENDAMENTO as AgreedPickupTime,
                                oos.DTA_EMISSAO as ActualDropOffTime,
                                coalesce(oos.DTA_HORA_ENCERRAMENTO, COALESCE(oos.DTA_ENCERRAMENTO,
                                case
                                  when oos.SITUACAO_LANCAMENTO = 'F'
                                    or (oos.SERVICO_INTERNO > 1
                                    or  oos.SERVICO_EXTERNO > 1
                                    or  oos.SERVICO_GARANTIA > 1
                                    or  oos.SERVICO_REVISAO > 1
                                    or  oos.SERVICO_PMS_IXRANO > 1)
                                  then {CNPUtils.DataHoraPSql(OSenviar.DtaLog, ConexaoDat.BancoDados)}
                                  else null
                                end)) as ActualPickupTime,
                                oos.KILOMETRAGEM as Mileage
                           from SCA_OFI_ATENDIMENTO soa
 	                      inner join OFI_ATENDIMENTO oa on (oa.EMPRESA = soa.EMPRESA
                                                        and oa.REVENDA = soa.REVENDA
                                                        and oa.CONTATO = soa.CONTATO)
                           left join OFI_ORDEM_SERVICO oos on (oos.EMPRESA = soa.EMPRESA
                                                           and oos.REVENDA = soa.REVENDA
                                                           and oos.CONTATO = soa.CONTATO)
                          where soa.EMPRESA = :Empresa
                            and soa.REVENDA = :Revenda
                            and oos.NRO_OS = :NroOs";

            // The keys come from OSenviar. The WHERE test on oos.NRO_OS means only attendances
            // that have a matching service order produce a row.
            return DbContext.Obter<ScaOrdemServicoDadosResult>(sql, new { Empresa = OSenviar.Empresa, Revenda = OSenviar.Revenda, NroOs = OSenviar.NroOs });
        }
        #region CH1361556 - Sistêmico / Função - Vincular WO ao Atendimento
        /// <summary>
        /// Upserts the work-order id. If a SCA_OFI_ATENDIMENTO row exists for
        /// workOrder.SeqAtendimento, it sets WORKORDER_ID and returns a status message. Otherwise
        /// it gives workOrder a fresh SeqAtendimento and returns the insert result from
        /// ScaOfiAtendimentoModulo. In that case the caller's object keeps the new key afterwards.
        /// </summary>
        public string AtualizaIdOS(ScaOfiAtendimentoModel workOrder, IDbTransaction transaction = null)
        {
            // The existence check and the update share one WHERE clause, so both target the same
            // row.
            string cmdWhere = " WHERE SEQ_ATENDIMENTO = :SeqAtendimento";

            var sql = $@"select 1
                        from SCA_OFI_ATENDIMENTO {cmdWhere}";
            // p carries only the key. It is the parameter for the existence check and is reused as
            // the original key in the update model.
            var p = new ScaOfiAtendimentoBaseModel() { SeqAtendimento = workOrder.SeqAtendimento };
            var registros = DbContext.ToDictionary(sql, p);
            // Any returned row means the attendance exists. A null or empty result sends control
            // to the insert branch.
            if (registros != null && registros.Count > 0)
            {
                sql = $@"update SCA_OFI_ATENDIMENTO
                        set WORKORDER_ID = :WorkorderId {cmdWhere}";

                try
                {
                    // ScaOfiAtendimentoUpdateModel pairs the new values from workOrder with the
                    // key in p. Execute returns the affected row count, which selects the message.
                    if (DbContext.Execute(sql, new ScaOfiAtendimentoUpdateModel(workOrder, p), transaction) > 0)
                        return "Registro atualizado com sucesso";
                    else
                        return "Nenhum registro foi atualizado";
                }
                catch (System.Exception ex)
                {
                    // Any database error becomes a BeltaroException whose text carries the full
                    // inner exception.
                    throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_OFI_ATENDIMENTO'." +
                                                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." +
                                                    ex.ToString());
                }
            }
            else
            {
                // The sequence value is assigned to workOrder before the insert so the created row
                // uses it as its key.
                workOrder.SeqAtendimento = funcoesGerais.BuscaProximoNumero(1, 1, "SCA_OFI_ATENDIMENTO", "SEQ_ATENDIMENTO", 1, "", 0);
                // The caller's transaction is passed on, so the insert commits or rolls back with
                // it.
                return scaOfiAtendimentoModulo.CriaRegistroScaOfiAtendimento(workOrder, transaction);
            }
        }
        #endregion CH1361556 - Sistêmico / Função - Vincular WO ao Atendimento
        #endregion Busca Registros Pai - Consultas     
        #region Agendamentos - IXRANO
        /// <summary>
        /// Finds the appointment through a service order number. It returns the dealer's
        /// organization id, planned date, chassis, and whether the vehicle family brand is 'SCA' as
        /// the string 'TRUE' or 'FALSE'. The inner joins mean no row comes back unless the dealer
        /// has SCA_PARAMETRO and the chassis has a follow-up record, model and family.
        /// SeqAtendimento is null when no SCA attendance exists.
        /// </summary>
        public ScaOrdemServicoAgendamentoResult SelecionaDadosOS(ScaOsEnviarModel OSenviar)
        {
            var sql = $@"select pa.ORGANIZACAO_ID_DD as OrganizationId, 
                                oa.DTA_PREVISTA as PlannedDate,
                                oa.CHASSI as Vin,
                                case when vf.MARCA = 'SCA' then 'TRUE'
							    else 'FALSE' end Ixrano,
                                soa.SEQ_ATENDIMENTO SeqAtendimento
                           from OFI_ORDEM_SERVICO oo
                          inner join SCA_PARAMETRO pa on (pa.EMPRESA  = oo.EMPRESA
                                                      and pa.REVENDA = oo.REVENDA)
	                      inner join OFI_ATENDIMENTO oa on (oo.EMPRESA = oa.EMPRESA
                                                        and oo.REVENDA = oa.REVENDA
                                                        and oo.CONTATO = oa.CONTATO)
		                  inner join OFI_FICHA_SEGUIMENTO fs on (fs.CHASSI = oa.CHASSI)
		                  inner join VEI_MODELO vm on (vm.EMPRESA = oo.EMPRESA
                                                   and vm.MODELO = fs.MODELO)
		                  inner join VEI_FAMILIA vf on (vf.EMPRESA = oo.EMPRESA
                                                    and vf.FAMILIA = vm.FAMILIA)
                           left join SCA_OFI_ATENDIMENTO soa on (soa.EMPRESA = oa.EMPRESA
                                                             and soa.REVENDA = oa.REVENDA
                                                             and soa.CONTATO = oa.CONTATO)
                        where oo.EMPRESA = :Empresa
                          and oo.REVENDA = :Revenda
                          and oo.NRO_OS = :NroOs";

            return DbContext.Obter<ScaOrdemServicoAgendamentoResult>(sql, new { Empresa = OSenviar.Empresa, Revenda = OSenviar.Revenda, NroOs = OSenviar.NroOs });
        }
        /// <summary>
        /// Same result as SelecionaDadosOS, but it starts from OFI_ATENDIMENTO by Contato. It
        /// therefore works for an appointment that has no service order yet.
        /// </summary>
        public ScaOrdemServicoAgendamentoResult SelecionaDadosAgendamento(ScaOsEnviarModel OSenviar)
        {
            var sql = $@"select pa.ORGANIZACAO_ID_DD as OrganizationId, 
                                oa.DTA_PREVISTA as PlannedDate,
                                oa.CHASSI as Vin,
                                case when vf.MARCA = 'SCA' then 'TRUE'
							         else 'FALSE'
                                end Ixrano,
                                soa.SEQ_ATENDIMENTO SeqAtendimento
                           from OFI_ATENDIMENTO oa
                          inner join SCA_PARAMETRO pa on (pa.EMPRESA  = oa.EMPRESA
                                                      and pa.REVENDA = oa.REVENDA)
		                  inner join OFI_FICHA_SEGUIMENTO fs on (fs.CHASSI = oa.CHASSI)
		                  inner join VEI_MODELO vm on (vm.EMPRESA = oa.EMPRESA
                                                   and vm.MODELO = fs.MODELO)
		                  inner join VEI_FAMILIA vf on (vf.EMPRESA = oa.EMPRESA
                                                    and vf.FAMILIA = vm.FAMILIA)
                           left join SCA_OFI_ATENDIMENTO soa on (soa.EMPRESA = oa.EMPRESA
                                                             and soa.REVENDA = oa.REVENDA
                                                             and soa.CONTATO = oa.CONTATO)
                          where oa.EMPRESA = :Empresa
                            and oa.REVENDA = :Revenda
                            and oa.CONTATO = :Contato";

            return DbContext.Obter<ScaOrdemServicoAgendamentoResult>(sql, new { Empresa = OSenviar.Empresa, Revenda = OSenviar.Revenda, Contato = OSenviar.Contato });
        }
        #endregion Agendamentos - IXRANO

        /// <summary>
        /// Obtém sequencia do registro da ScaOsEnviar por meio dos campos chaves.
        /// </summary>
        public long ObterSequenciaScaOsEnviar(ScaOsEnviarModel OSenviar, IDbTransaction transaction = null)
        {
            // Looks up the send-queue row by its dealer keys and contact.
            var sql = @"SELECT SEQUENCIA Sequencia 
                          FROM SCA_OS_ENVIAR
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
						   AND CONTATO = :Contato";
            // OSenviar itself is the parameter object, so its Empresa, Revenda and Contato
            // properties fill the placeholders.
            return DbContext.ExecuteScalar<long>(sql, OSenviar, transaction);
        }

        /// <summary>
        /// Returns SQL for picking service orders, not a result. Empresa and Revenda are written
        /// into the text as literals. It keeps orders in situations 0, 1 and 8 (open, in progress,
        /// partially invoiced, as labelled in ObterDadosSituacaoOrdemServicoGarantia) that have a
        /// request of type 'G' or 'C'. distinct collapses orders with several such requests into
        /// one line, and newest numbers come first.
        /// </summary>
        public string SelRegistroOrdemServico(ScaParametroBaseModel filtro)
        {
            var sql = $@"select distinct
                             OOS.NRO_OS NroOs,							
                             FC.CLIENTE CodCliente,
                             FC.NOME NomeCliente,
                             OA.PLACA Placa
                        from OFI_ORDEM_SERVICO OOS
                        left join OFI_SOLICITACAO OSL on (OOS.EMPRESA = OSL.EMPRESA
                                                      and OOS.REVENDA = OSL.REVENDA
                                                      and OOS.CONTATO = OSL.CONTATO)
                       inner join CAC_CONTATO CC on (CC.EMPRESA = OOS.EMPRESA
                                                 and CC.REVENDA = OOS.REVENDA
                                                 and CC.CONTATO = OOS.CONTATO)
                       inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                       inner join OFI_ATENDIMENTO OA on (OA.EMPRESA = OOS.EMPRESA
                                                     and OA.REVENDA = OOS.REVENDA
                                                     and OA.CONTATO = OOS.CONTATO)
                       where OOS.EMPRESA = {filtro.Empresa}
                         and OOS.REVENDA = {filtro.Revenda}
                         and OOS.SITUACAO_OS  in (0, 1, 8)
                         and OSL.TIPO_SERVICO_OS in ('G', 'C')
                       order by OOS.NRO_OS desc";

            return sql;
        }

        /// <summary>
        /// Returns SQL listing the requests of one order that have situation below 8 and type 'G'
        /// or 'C'. Requests already recorded in SCA_DADOS_GARANTIA for that order and request
        /// number are left out. The filter values are written in as literals.
        /// </summary>
        public string SelRegistroSolicitacoesOrdemServico(ScaDadosGarantiaFiltroOs filtro)
        {
            var sql = $@"select OSL.NRO_SOLICITACAO NroSolicitacao,	                    
	                         OSL.DES_SOLICITACAO DesSolicitacao
                        from OFI_ORDEM_SERVICO OOS
                       inner join OFI_SOLICITACAO OSL on (OOS.EMPRESA = OSL.EMPRESA
	                                                  and OOS.REVENDA = OSL.REVENDA
	                                                  and OOS.CONTATO = OSL.CONTATO)
                       where OOS.EMPRESA = {filtro.Empresa}
	                     and OOS.REVENDA = {filtro.Revenda}
	                     and OOS.NRO_OS = {filtro.NroOs}
                         and OSL.SITUACAO < 8
	                     and OSL.TIPO_SERVICO_OS in ('G', 'C')
                         and not EXISTS (select SDG.NRO_RR
                                           from SCA_DADOS_GARANTIA SDG
                                          where SDG.EMPRESA = OOS.EMPRESA
                                            and SDG.REVENDA = OOS.REVENDA
                                            and SDG.NRO_OS = OOS.NRO_OS
                                            and SDG.NRO_SOLICITACAO = OSL.NRO_SOLICITACAO)";

            return sql;
        }

        /// <summary>
        /// Finds the service order behind a warranty id and labels its situation code. Codes 0, 1,
        /// 7, 8 and 9 get names; any other code gives 'OUTROS'. OrigemCriacao comes from the
        /// warranty row.
        /// </summary>
        public ScaOrdemServicoSituacaoGarantiaResult ObterDadosSituacaoOrdemServicoGarantia(long IdGarantia, IDbTransaction transaction = null)
        {
            var sql = @"select
							OOS.SITUACAO_OS SituacaoOs,
	                        case 
		                        when OOS.SITUACAO_OS = 0 then 'ABERTO'
		                        when OOS.SITUACAO_OS = 1 then 'ANDAMENTO'
		                        when OOS.SITUACAO_OS = 7 then 'CANCELADA'
                                when OOS.SITUACAO_OS = 8 then 'FAT.PARCIAL'
		                        when OOS.SITUACAO_OS = 9 then 'FATURADA'
		                        else 'OUTROS'
	                        end DesSituacaoOs,	
							SDG.ORIGEM_CRIACAO OrigemCriacao
						from
							OFI_ORDEM_SERVICO OOS
						left join SCA_DADOS_GARANTIA SDG on
							(SDG.EMPRESA = OOS.EMPRESA
								and SDG.REVENDA = OOS.REVENDA
								and SDG.NRO_OS = OOS.NRO_OS)
						where sdg.ID_GARANTIA = :IdGarantia";
            return DbContext.Obter<ScaOrdemServicoSituacaoGarantiaResult>(sql, new { IdGarantia });
        }

        /// <summary>
        /// Lists one request's items as a union of labour services (TipoItem 'S') and parts
        /// (TipoItem 'P'). Both halves are filtered by Empresa, Revenda, NroOs and NroSolicitacao
        /// from filtro.
        /// </summary>
        public List<ScaItensOrdemServicoResult> ObterListaItensOrdemServico(ScaDadosGarantiaFiltroOs filtro, IDbTransaction transaction = null)
        {
            // The Oracle code pads the service group to two digits and appends the labour code.
            // Example: group 3 with labour ABC gives 03-ABC, and a null group gives 00-ABC.
            var OracleCodItem = @"  lpad(coalesce(SSE.GRUPO_ITEM,0), 2, 0) || '-' || OMO.MAODEOBRA CodItem,  ";

            // SQL Server builds the same two-digit padding with REPLICATE and LEN.
            var SQLServerCodItem = @"  REPLICATE('0', (2-LEN(cast(coalesce(SSE.GRUPO_ITEM,	0) as VARCHAR))))
											+ cast(coalesce(SSE.GRUPO_ITEM, 0) as VARCHAR) + '-' + OMO.MAODEOBRA Codigo,  ";

            var OracleCodItemPep = @"  lpad(coalesce(PIE.GRUPO, 0), 2, 0) || '-' || PIE.ITEM_ESTOQUE_PUB CodItem,  ";

            var SQLServerCodItemPep = @"  REPLICATE('0', (2-LEN(cast(coalesce(PIE.GRUPO, 0) as VARCHAR)))) 
												 + cast(coalesce(PIE.GRUPO, 0) as VARCHAR) + '-' + PIE.ITEM_ESTOQUE_PUB Codigo,  ";

            // Each code fragment is spliced in right after the first column, and its trailing
            // comma lets the select list continue.
            var sql = @"select 
                            OMO.MAODEOBRA CodItem,";
            sql += DbContext.IsOracle() ? OracleCodItem : SQLServerCodItem;
            // QtdItem never drops below 1 for services: a quantity of 0.5 shows as 1 in QtdItem,
            // while QtdSg keeps 0.5. QtdAssumir is always the text '0'.
            sql += @"OMO.DES_MAODEOBRA DesItem,
	                OSS.NRO_LANCAMENTO Sequencia,
	                'S' TipoItem,
	                case
		                when OSS.QUANTIDADE < 1 then 1
		                else OSS.QUANTIDADE
	                end QtdItem,
	                OSS.QUANTIDADE QtdSg,
	                '0' QtdAssumir
                from
	                OFI_ORDEM_SERVICO OOS
                inner join OFI_SOLICITACAO SOL on
	                (SOL.EMPRESA = OOS.EMPRESA
		                and SOL.REVENDA = OOS.REVENDA
		                and SOL.CONTATO = OOS.CONTATO )
                inner join OFI_SERVICO_SOLICITADO OSS on
	                (OSS.EMPRESA = SOL.EMPRESA
		                and OSS.REVENDA = SOL.REVENDA
		                and OSS.CONTATO = SOL.CONTATO
		                and OSS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO)
                inner join OFI_SERVICO OSE on
	                (OSE.EMPRESA = OSS.EMPRESA
		                and OSE.SERVICO = OSS.SERVICO)
                inner join OFI_MAODEOBRA OMO on
	                (OMO.EMPRESA = OSE.EMPRESA
		                and OMO.MAODEOBRA = OSE.MAODEOBRA)
                left join SCA_SERVICO_ESPECIFICACAO SSE on
	                (SSE.EMPRESA = OSS.EMPRESA
		                and SSE.SERVICO = OSS.SERVICO)
                where
	                OOS.EMPRESA = :Empresa
	                and OOS.REVENDA = :Revenda
	                and OOS.NRO_OS = :NroOs
	                and OSS.NRO_SOLICITACAO = :NroSolicitacao
				union all
				select
                    PIE.ITEM_ESTOQUE_PUB CodItem,";
            // The parts half uses the same two-digit padding on the stock item group and the
            // public item code.
            sql += DbContext.IsOracle() ? OracleCodItemPep : SQLServerCodItemPep;
            // Parts quantities are passed through as is, without the floor of 1 applied to
            // services.
            sql += @"PIE.DES_ITEM_ESTOQUE DesItem,
	                OPS.NRO_LANCAMENTO Sequencia,
	                'P' TipoItem,
	                OPS.QUANTIDADE QtdItem,
	                OPS.QUANTIDADE QtdSg,
	                '0' QtdAssumir
				from
	                OFI_ORDEM_SERVICO OOS
                inner join OFI_SOLICITACAO SOL on
	                (SOL.EMPRESA = OOS.EMPRESA
		                and SOL.REVENDA = OOS.REVENDA
		                and SOL.CONTATO = OOS.CONTATO )
                left join OFI_PECA_SOLICITADA OPS on
	                (OPS.EMPRESA = SOL.EMPRESA
		                and OPS.REVENDA = SOL.REVENDA
		                and OPS.CONTATO = SOL.CONTATO
		                and OPS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO)
                inner join PEC_ITEM_ESTOQUE PIE on
	                (PIE.EMPRESA = OPS.EMPRESA
		                and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                where
	                OOS.EMPRESA = :Empresa
	                and OOS.REVENDA = :Revenda
	                and OOS.NRO_OS = :NroOs
	                and SOL.NRO_SOLICITACAO = :NroSolicitacao";


            // filtro supplies the four named parameters by property name.
            return DbContext.ObterLista<ScaItensOrdemServicoResult>(sql, filtro);
        }
    }
}
