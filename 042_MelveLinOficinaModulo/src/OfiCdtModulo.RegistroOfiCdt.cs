/*
 * Reads and writes OFI_CDT rows, which hold a start and a closing time per mecânico, keyed by
 * empresa, revenda, mecanico, DTA_INICIO and SEQUENCIA. It also checks whether a selected service
 * may be closed. That check reads the open sequence 1 record through RetornaNroLancamento,
 * confirms the mecânico is available to the user, and then gathers mecânico and CDT parameter data
 * from other modules. The other methods each run one SQL statement through the inherited
 * DbContext. Their ':' parameters come from anonymous objects or from model properties matched by
 * name, and an optional IDbTransaction is handed on so a caller can pass one transaction to
 * several of them.
 */
using Dapper;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Readonly, so it can be given a value only in a field initializer or a constructor. The
        /// methods below take empresa and revenda as parameters and read neither this field nor
        /// Revenda.
        /// </summary>
        private readonly int Empresa;
        private readonly int Revenda;

        /// <summary>
        /// Checks that the selected service can be closed and gathers the data needed to close it:
        /// mecânico details and the CDT parameters of the empresa and revenda. A rule that fails
        /// throws BeltaroException with a message for the user.
        /// </summary>
        private RetornaValidacaoEncerrarCdt ValidacoesPreModalEncerraCdt(ValidacoesEncerraCdt request)
        {
            // Created fresh on each call. ofiMecanicoModulo serves both the availability check and
            // the final lookup; ofiParametroCDTModulo serves only the final lookup.
            OfiParametroCDTModulo ofiParametroCDTModulo = new OfiParametroCDTModulo();
            OfiMecanicoModulo ofiMecanicoModulo = new OfiMecanicoModulo();
            RetornaValidacaoEncerrarCdt retorno = new RetornaValidacaoEncerrarCdt();
            // Stays 0 when the service has no OS or no open sequence 1 record exists for it. A 0
            // turns off the first-service check below and is also what the result carries as
            // NroLancamento and NroLancamentoOs.
            int nroLancamentoInicio = 0;

            // Only a service in situation 'E' may be closed. Any other value is refused before the
            // request is touched, so no defaults are written into it on this failure.
            if (request.ServicoSelecionado.Situacao != 'E')
            {
                throw new BeltaroException("Mecânico não possui serviço em andamento.");
            }
            // Falls back to the mecânico of the selected service, writing into the caller's
            // request, which keeps the value after the call. If both are null, the .Value read
            // below throws InvalidOperationException when an OS number is present; without an OS,
            // the availability search looks for mecânico 0.
            if (request.Mecanico == null)
            {
                request.Mecanico = request.ServicoSelecionado.Mecanico;
            }

            // A null NroOs, or one of 0 or below, skips the lookup and leaves nroLancamentoInicio
            // at 0.
            if (request.ServicoSelecionado.NroOs != null && request.ServicoSelecionado.NroOs > 0)
            {
                // Asks for the lançamento of the sequence 1 record in situation 'A' for this
                // mecânico and OS. A null result means no such record exists, and the value stays
                // 0.
                var nrolanc = RetornaNroLancamento(request.Empresa, request.Revenda, request.Mecanico.Value, 1, request.ServicoSelecionado.NroOs.Value, 'A');
                if (nrolanc != null)
                {
                    nroLancamentoInicio = nrolanc.Value;
                }
            }

            // When an open sequence 1 record exists, only that record may be closed. Example: OS
            // 500 has that record at lançamento 3, so selecting lançamento 5 throws and selecting
            // 3 passes. With no record (0), any lançamento passes.
            if (nroLancamentoInicio > 0 && nroLancamentoInicio != request.ServicoSelecionado.NroLancamento)
            {
                throw new BeltaroException("Selecione o primeiro serviço lançado.");
            }

            // The mecânico must be among those available to the requesting user. Find returns null
            // when he is not, and the request is then refused.
            var mecanico = ofiMecanicoModulo.ObtemMecanicosDisponiveis(request.Empresa, request.Revenda, request.Usuario, false).Find(x => x.Mecanico == request.Mecanico.GetValueOrDefault(0));
            if (mecanico == null)
            {
                throw new BeltaroException("Mecânico não disponível para o usuário.");
            }

            // A missing start date is replaced with the fixed date 30 December 1899, 00:00 UTC. As
            // with the mecânico fallback, the caller's request keeps this value after the call.
            if(request.DataInicio == null)
            {
                request.DataInicio = new DateTime(1899, 12, 30, 0, 0, 0, DateTimeKind.Utc);
            }

            // Fills the result from the validated request; nullable values collapse to 0 through
            // GetValueOrDefault.
            retorno.Empresa = request.Empresa;
            retorno.Revenda = request.Revenda;
            retorno.CodigoMecanico = request.Mecanico.GetValueOrDefault(0);
            retorno.NroOs = request.ServicoSelecionado.NroOs.GetValueOrDefault(0);
            // Both lançamento fields get the starting lançamento found above, or 0 when none was
            // found. They can differ from the selected service's lançamento only in that 0 case,
            // because the check above rejects any other mismatch.
            retorno.NroLancamento = nroLancamentoInicio;
            retorno.NroLancamentoOs = nroLancamentoInicio;
            retorno.Modelo = request.ServicoSelecionado.ModeloServico;
            // The name comes from the availability list entry, not from the ObterOfiMecanico
            // lookup below.
            retorno.DesMecanico = mecanico.Nome;

            // These two lookups run only after every check has passed, so a refused request makes
            // no further module calls.
            retorno.InformacaoMecanico = ofiMecanicoModulo.ObterOfiMecanico(request.Empresa, request.Revenda, mecanico.Mecanico);
            retorno.ParametroCdt = ofiParametroCDTModulo.GetParametroCDT(request.Empresa, request.Revenda);

            return retorno;
        }

        /// <summary>
        /// Returns null when no OFI_CDT row matches all six values. situacao is bound as a char;
        /// ValidacoesPreModalEncerraCdt calls this with sequencia 1 and situacao 'A'.
        /// </summary>
        private Int32? RetornaNroLancamento(int empresa, int revenda, int mecanico, int sequencia, int nroOs, char situacao, IDbTransaction transaction = null)
        {
            var sql = @"SELECT NRO_LANCAMENTO
                                                    FROM OFI_CDT
                                                   WHERE EMPRESA = :empresa
                                                     and REVENDA = :revenda
                                                     and MECANICO = :mecanico
                                                     and SEQUENCIA = :sequencia
                                                     and NRO_OS = :nroOs
                                                     and SITUACAO = :situacao";

            return this.DbContext.ObterScalar<Int32?>(sql, new { empresa, revenda, mecanico, sequencia, nroOs, situacao }, transaction);
        }

        /// <summary>
        /// Lists the open ('A') OFI_CDT records of one mecânico as RetornaSqlOutrosServicosAnd rows
        /// ordered by SEQUENCIA. The first SELECT takes records tied to an OS whose SITUACAO_OS is
        /// 0 or 1, joined to the OFI_SERVICO_OS line with the same OS and lançamento. The second
        /// SELECT takes records with no OS. UNION drops rows that are identical, within either
        /// select or across both.
        /// </summary>
        public List<RetornaSqlOutrosServicosAnd> RetornaOutrosServicosAbertos(int empresa, int revenda, int mecanico, int? tipoRequisicao, IDbTransaction transaction = null)
        {
            // For each OS line these give the earliest scheduling date and earliest closing date
            // among OFI_PROGRAMACAO_OFICINA rows in situation 'X', and the count of rows in
            // situation 'A' with the same TIPO_SERVICO. min yields null and count yields 0 when no
            // row matches.
            var sql = @"select (select min(AGE.DTA_AGENDAMENTO)
                                   from OFI_PROGRAMACAO_OFICINA AGE
                                  where AGE.EMPRESA = SOS.EMPRESA
                                    and AGE.REVENDA = SOS.REVENDA
                                    and AGE.NRO_OS = SOS.NRO_OS
                                    and AGE.NRO_LANCAMENTO_OS = SOS.NRO_LANCAMENTO
                                    and AGE.SITUACAO = 'X') DtaAgendamento,
                                (select min(AGE.DTA_ENCERRAMENTO)
                                   from OFI_PROGRAMACAO_OFICINA AGE
                                  where AGE.EMPRESA = SOS.EMPRESA
                                    and AGE.REVENDA = SOS.REVENDA
                                    and AGE.NRO_OS = SOS.NRO_OS 
                                    and AGE.NRO_LANCAMENTO_OS = SOS.NRO_LANCAMENTO 
                                    and AGE.SITUACAO = 'X') DtaEncerramento,
                                (select count(*)
                                   from OFI_PROGRAMACAO_OFICINA AGE
                                  where AGE.EMPRESA = SOS.EMPRESA 
                                    and AGE.REVENDA = SOS.REVENDA
                                    and AGE.NRO_OS = SOS.NRO_OS 
                                    and AGE.NRO_LANCAMENTO_OS = SOS.NRO_LANCAMENTO 
                                    and AGE.TIPO_SERVICO = SOS.TIPO_SERVICO
                                    and AGE.SITUACAO = 'A') QtdFuturo, ";

            // A tipoRequisicao of 9 marks every row ManterAberto 'S'; any other value, and null
            // (read as 0), gives 'N'. The choice is written into the SQL text as one of two fixed
            // literals, not bound as a parameter.
            if (tipoRequisicao.GetValueOrDefault() == 9)
            {
                sql += @" 'S' ManterAberto, ";
            }
            else
            {
                sql += @" 'N' ManterAberto, ";
            }
            // Encerrar 'N' and Motivo 0 are constants in every row. The service detail columns
            // come from correlated subqueries on ofi_servico keyed only by empresa and servico,
            // and DesResumida is cast to VARCHAR(40). Nome is null when the mecânico has no
            // ofi_mecanico row.
            sql += @"                   'N' Encerrar,
                                           0 Motivo,
                               CDT.SEQUENCIA Sequencia,                  
                                 SOS.CONTATO Contato,                               
                         SOS.NRO_SOLICITACAO NroSolicitacao,                               
                      SOS.NRO_LANCAMENTO_SOL NroLancamentoSol,                               
                                 CDT.EMPRESA Empresa,                               
                                 CDT.REVENDA Revenda,                               
                                  CDT.NRO_OS NroOs,                               
                          CDT.NRO_LANCAMENTO NroLancamento,                               
                                 CDT.SERVICO Servico,                               
                                CDT.MECANICO Mecanico,                               
                              SOS.QUANTIDADE Quantidade,                               
                            CDT.TIPO_SERVICO TipoServico,                               
                              CDT.DTA_INICIO DtaInicioServico,                               
                               CDT.TIPO_HORA TipoHora,                               
                                SOS.SITUACAO Situacao,                               
                            SOS.OBS_MECANICO ObsMecanico,
                                             (select MODELO_SERVICO                  
                                                from ofi_servico      
                                               where empresa = cdt.empresa        
                                                 and servico = cdt.servico) ModeloServico,
                                             (select MAODEOBRA        
                                                from ofi_servico     
                                               where empresa = cdt.empresa       
                                                 and servico = cdt.servico) MaodeObra,     
                                             (select DETALHAMENTO_ENGENHARIA          
                                                from ofi_servico       
                                               where empresa = cdt.empresa        
                                                 and servico = cdt.servico) DetalhamentoEngenharia,      
                                             (select ADICIONAL_SERVICO       
                                                from ofi_servico       
                                               where empresa = cdt.empresa       
                                                 and servico = cdt.servico) AdicionalServico,     
                                                     CAST((select MO.DES_RESUMIDA      
                                                             from ofi_servico serv, ofi_maodeobra mo  
                                                            where serv.empresa = cdt.empresa    
                                                              and serv.servico = cdt.servico       
                                                              and mo.empresa = serv.empresa                                                   
                                                              and mo.maodeobra = serv.maodeobra) AS VARCHAR(40)) DesResumida,                                    
                                             (select NOME                                                     
                                                from ofi_mecanico                                                  
                                               where empresa = cdt.empresa                                                    
                                                 and revenda = cdt.revenda                                                 
                                                 and mecanico = cdt.mecanico) Nome                                                 
                                        from OFI_CDT CDT, OFI_SERVICO_OS SOS, OFI_ORDEM_SERVICO OS                                                                               
                                       where CDT.EMPRESA = :empresa
                                         and CDT.REVENDA = :revenda
                                         and CDT.MECANICO = :mecanico                                                         
                                         and CDT.SITUACAO = 'A'                                                         
                                         and SOS.EMPRESA = CDT.EMPRESA                                                         
                                         and SOS.REVENDA = CDT.REVENDA                                                         
                                         and SOS.NRO_OS = CDT.NRO_OS                                                         
                                         and SOS.EMPRESA = OS.EMPRESA                                                         
                                         and SOS.NRO_OS = OS.NRO_OS                                                         
                                         and OS.SITUACAO_OS in (0,1)                                                         
                                         and SOS.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO
                                       union
                                      select null DtaAgendamento,                                                                
                                        null DtaEncerramento,
                                        null QtdFuturo, ";

            // The same choice is repeated for the second SELECT. UNION needs both selects to have
            // the same number of columns in the same order, so any column added or moved in one
            // half must be matched in the other.
            if (tipoRequisicao.GetValueOrDefault() == 9)
            {
                sql += @" 'S' ManterAberto, ";
            }
            else
            {
                sql += @" 'N' ManterAberto, ";
            }
            // Records without an OS have no service line, so the OFI_SERVICO_OS columns are null
            // here: Contato, NroSolicitacao, NroLancamentoSol, Quantidade, Situacao and
            // ObsMecanico. The three scheduling figures are null as well.
            sql += @"                   'N' Encerrar,
                                           0 Motivo,              
                               CDT.SEQUENCIA Sequencia,               
                                        null Contato,                               
                                        null NroSolicitacao,                               
                                        null NroLancamentoSol,                               
                                 CDT.EMPRESA Empresa,                               
                                 CDT.REVENDA Revenda,                               
                                  CDT.NRO_OS NroOs,                               
                          CDT.NRO_LANCAMENTO NroLancamento,                               
                                 CDT.SERVICO Servico,                               
                                CDT.MECANICO Mecanico,                               
                                        null Quantidade,                               
                            CDT.TIPO_SERVICO TipoServico,                               
                              CDT.DTA_INICIO DtaInicioServico,                               
                               CDT.TIPO_HORA TipoHora,                               
                                        null Situacao,                            
                                        null ObsMecanico,
                                             (select MODELO_SERVICO                  
                                                from ofi_servico      
                                               where empresa = cdt.empresa        
                                                 and servico = cdt.servico) ModeloServico,
                                             (select MAODEOBRA        
                                                from ofi_servico     
                                               where empresa = cdt.empresa       
                                                 and servico = cdt.servico) MaodeObra,     
                                             (select DETALHAMENTO_ENGENHARIA          
                                                from ofi_servico       
                                               where empresa = cdt.empresa        
                                                 and servico = cdt.servico) DetalhamentoEngenharia,      
                                             (select ADICIONAL_SERVICO       
                                                from ofi_servico       
                                               where empresa = cdt.empresa       
                                                 and servico = cdt.servico) AdicionalServico,     
                                                     CAST((select MO.DES_RESUMIDA      
                                                             from ofi_servico serv, ofi_maodeobra mo  
                                                            where serv.empresa = cdt.empresa    
                                                              and serv.servico = cdt.servico       
                                                              and mo.empresa = serv.empresa                                                   
                                                              and mo.maodeobra = serv.maodeobra) AS VARCHAR(40)) DesResumida,                                    
                                             (select NOME                                                     
                                                from ofi_mecanico                                                  
                                               where empresa = cdt.empresa                                                    
                                                 and revenda = cdt.revenda                                                 
                                                 and mecanico = cdt.mecanico) Nome                                                 
                                        from OFI_CDT CDT                                                                              
                                       where CDT.EMPRESA = :empresa
                                         and CDT.REVENDA = :revenda
                                         and CDT.MECANICO = :mecanico                                                         
                                         and CDT.SITUACAO = 'A'                                                      
                                         and CDT.NRO_OS is null                                                                                                             
                                       order by SEQUENCIA";

            // Only empresa, revenda and mecanico are bound. ORDER BY SEQUENCIA sorts the combined
            // result of the union.
            return this.DbContext.ObterLista<RetornaSqlOutrosServicosAnd>(sql, new { empresa, revenda, mecanico }, transaction);
        }

        /// <summary>
        /// Returns the latest closing time among the mecânico's sequence 1 records with TIPO_HORA
        /// 'N'. When the mecânico has no such record, max yields null and the outer comparison
        /// matches nothing, which ends in default(DateTime), 1 January of year 1.
        /// </summary>
        public DateTime PegaUltimoCdt(int empresa, int revenda, int mecanico, IDbTransaction transaction = null)
        {
            var sql = $@" select 
                        DTA_ENCERRAMENTO DtaEncerramento, 
                        DTA_INICIO DtaInicio
                    from ofi_cdt
                    where empresa = :empresa
                      and revenda = :revenda
                      and mecanico = :mecanico
                      and sequencia = 1
                      and dta_encerramento = (select max(dta_encerramento)
                                                from ofi_cdt
                                               where empresa = :empresa
                                                 and revenda = :revenda
                                                 and mecanico = :mecanico
                                                 and sequencia = 1
                                                 and tipo_hora = 'N') ";

            // A null result is taken as no matching record.
            var retorno = this.DbContext.Obter<PegaUltimoCdtModel>(sql, new { empresa, revenda, mecanico }, transaction);
            if (retorno == null)
            {
                return default(DateTime);
            }
            // A null DtaEncerramento also ends as default(DateTime).
            DateTime ret = retorno.DtaEncerramento.GetValueOrDefault();
            // A record whose start equals its close has no length, and one minute is added to its
            // time. Example: start and close both at 10:00 gives 10:01, while start 09:00 and
            // close 10:00 gives 10:00.
            if (retorno.DtaInicio == retorno.DtaEncerramento)
            {
                ret = ret.AddMinutes(1);
            }
            return ret;
        }

        /// <summary>
        /// Same as PegaUltimoCdt, except that the outer query and the max subquery both consider
        /// only records starting at or before dtaVerificacao. Example: records 07:00–08:00 and
        /// 11:00–12:00 with dtaVerificacao 10:00 give 08:00.
        /// </summary>
        public DateTime PegaUltimoCdtRennotia(int empresa, int revenda, int mecanico, DateTime dtaVerificacao, IDbTransaction transaction = null)
        {
            var sql = $@" select 
                        DTA_ENCERRAMENTO DtaEncerramento, 
                        DTA_INICIO DtaInicio
                    from ofi_cdt
                    where empresa = :empresa
                      and revenda = :revenda
                      and mecanico = :mecanico
                      and sequencia = 1
                      and dta_inicio <= :dtaVerificacao
                      and dta_encerramento = (select max(dta_encerramento)
                                                from ofi_cdt
                                               where empresa = :empresa
                                                 and revenda = :revenda
                                                 and mecanico = :mecanico
                                                 and sequencia = 1
                                                 and dta_inicio <= :dtaVerificacao
                                                 and tipo_hora = 'N') ";

            var retorno = this.DbContext.Obter<PegaUltimoCdtModel>(sql, new { empresa, revenda, mecanico, dtaVerificacao }, transaction);
            // No record starting by dtaVerificacao gives default(DateTime).
            if (retorno == null)
            {
                return default(DateTime);
            }
            DateTime ret = retorno.DtaEncerramento.GetValueOrDefault();
            // The same zero-length rule as PegaUltimoCdt adds one minute here.
            if (retorno.DtaInicio == retorno.DtaEncerramento)
            {
                ret = ret.AddMinutes(1);
            }
            return ret;
        }

        #region OFI_CDT

        /// <summary>
        /// Obter o Cdt do mecanico cujo periodo abrange a data informada
        /// </summary>
        /// <param name="empresa">Codigo da empresa</param>
        /// <param name="revenda">Codigo da revenda</param>
        /// <param name="mecanico">Codigo do mecanico</param>
        /// <param name="dataInicio">Data Inicio</param>
        /// <param name="transaction">transaction</param>
        /// <returns>OfiCdtCompletoModel</returns>
        public OfiCdtCompletoModel ObterCdtMecanicoData(int empresa, int revenda, int mecanico, DateTime dataInicio, IDbTransaction transaction = null)
        {
            // BETWEEN includes both ends, so a record closing exactly at dataInicio and one
            // starting exactly then both qualify. A record with a null DTA_ENCERRAMENTO never
            // qualifies, since a comparison with null is not true.
            var sql = $@"SELECT 
						                    EMPRESA Empresa,
						                    REVENDA Revenda,
						                    MECANICO Mecanico,
						                    DTA_INICIO DtaInicio,
						                    SEQUENCIA Sequencia,
						                    NRO_OS NroOs,
						                    NRO_LANCAMENTO NroLancamento,
						                    SECAO_OFICINA SecaoOficina,
						                    SERVICO Servico,
						                    TIPO_SERVICO TipoServico,
						                    EXECUTADO_SECAO ExecutadoSecao,
						                    HORA_REAL HoraReal,
						                    DTA_ENCERRAMENTO DtaEncerramento,
						                    TIPO_HORA TipoHora,
						                    HORA_PADRAO HoraPadrao,
						                    HORA_COBRADA HoraCobrada,
						                    HORA_MAQUINA HoraMaquina,
						                    SITUACAO Situacao,
						                    MOTIVO_PARADA MotivoParada
					                    FROM OFI_CDT 
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda and MECANICO = :mecanico and :dataInicio between DTA_INICIO and DTA_ENCERRAMENTO ";

            return this.DbContext.Obter<OfiCdtCompletoModel>(sql, new { empresa, revenda, mecanico, dataInicio }, transaction);
        }

        /// <summary>
        /// Obter o Cdt do mecanico com DtaInicio a partir da data informada
        /// </summary>
        /// <param name="empresa">Codigo da empresa</param>
        /// <param name="revenda">Codigo da revenda</param>
        /// <param name="mecanico">Codigo do mecanico</param>
        /// <param name="dataInicio">Data Inicio</param>
        /// <param name="transaction">transaction</param>
        /// <returns>OfiCdtCompletoModel</returns>
        public OfiCdtCompletoModel ObterCdtMecanicoDataInicio(int empresa, int revenda, int mecanico, DateTime dataInicio, IDbTransaction transaction = null)
        {
            // Matches any record starting at or after dataInicio. The query has no ORDER BY, so
            // the SQL does not fix which of several qualifying records comes back.
            var sql = $@"SELECT 
						                    EMPRESA Empresa,
						                    REVENDA Revenda,
						                    MECANICO Mecanico,
						                    DTA_INICIO DtaInicio,
						                    SEQUENCIA Sequencia,
						                    NRO_OS NroOs,
						                    NRO_LANCAMENTO NroLancamento,
						                    SECAO_OFICINA SecaoOficina,
						                    SERVICO Servico,
						                    TIPO_SERVICO TipoServico,
						                    EXECUTADO_SECAO ExecutadoSecao,
						                    HORA_REAL HoraReal,
						                    DTA_ENCERRAMENTO DtaEncerramento,
						                    TIPO_HORA TipoHora,
						                    HORA_PADRAO HoraPadrao,
						                    HORA_COBRADA HoraCobrada,
						                    HORA_MAQUINA HoraMaquina,
						                    SITUACAO Situacao,
						                    MOTIVO_PARADA MotivoParada
					                    FROM OFI_CDT 
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda and MECANICO = :mecanico and DTA_INICIO >= :dataInicio ";

            return this.DbContext.Obter<OfiCdtCompletoModel>(sql, new { empresa, revenda, mecanico, dataInicio }, transaction);
        }

        /// <summary>
        /// Obter lista de Registros da Tabela OFI_CDT
        /// </summary>
        /// <param name="request">Request OfiCdtModel</param>
        /// <param name="usaSequencia">Usa sequência</param>
        /// <param name="transaction">transaction</param>
        /// <returns>Lista de OfiCdtTabela</returns>
        public List<OfiCdtTabela> ObterRegistroOfiCdt(OfiCdtModel request, bool usaSequencia = false, IDbTransaction transaction = null)
        {
            // Parameters are bound by name from the request's properties, so OfiCdtModel must
            // expose Empresa, Revenda, Mecanico and DataInicio, plus Sequencia when usaSequencia
            // is true. The start date here is DataInicio, not the DtaInicio used by the other
            // queries.
            var sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						MECANICO Mecanico,
						DTA_INICIO DtaInicio,
						SEQUENCIA Sequencia,
						NRO_OS NroOs,
						NRO_LANCAMENTO NroLancamento,
						SECAO_OFICINA SecaoOficina,
						SERVICO Servico,
						TIPO_SERVICO TipoServico,
						EXECUTADO_SECAO ExecutadoSecao,
						HORA_REAL HoraReal,
						DTA_ENCERRAMENTO DtaEncerramento,
						TIPO_HORA TipoHora,
						HORA_PADRAO HoraPadrao,
						HORA_COBRADA HoraCobrada,
						HORA_MAQUINA HoraMaquina,
						SITUACAO Situacao,
						MOTIVO_PARADA MotivoParada
					FROM OFI_CDT 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND MECANICO = :Mecanico
					AND DTA_INICIO = :DataInicio";

            // Without usaSequencia, every sequence started at that instant is returned. With it,
            // only rows matching all five columns that the update and delete below use to find a
            // record are returned.
            if (usaSequencia)
            {
                sql += @" AND SEQUENCIA = :Sequencia";
            }

            return this.DbContext.ObterLista<OfiCdtTabela>(sql, request, transaction);
        }

        /// <summary>
        /// Overload that reads the five key values from identificadorRegistro, including DtaInicio
        /// rather than DataInicio, and maps the match to a single OfiCdtCompletoModel.
        /// </summary>
        public OfiCdtCompletoModel ObterRegistroOfiCdt(OfiCdtBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT 
						                    EMPRESA Empresa,
						                    REVENDA Revenda,
						                    MECANICO Mecanico,
						                    DTA_INICIO DtaInicio,
						                    SEQUENCIA Sequencia,
						                    NRO_OS NroOs,
						                    NRO_LANCAMENTO NroLancamento,
						                    SECAO_OFICINA SecaoOficina,
						                    SERVICO Servico,
						                    TIPO_SERVICO TipoServico,
						                    EXECUTADO_SECAO ExecutadoSecao,
						                    HORA_REAL HoraReal,
						                    DTA_ENCERRAMENTO DtaEncerramento,
						                    TIPO_HORA TipoHora,
						                    HORA_PADRAO HoraPadrao,
						                    HORA_COBRADA HoraCobrada,
						                    HORA_MAQUINA HoraMaquina,
						                    SITUACAO Situacao,
						                    MOTIVO_PARADA MotivoParada
					                    FROM OFI_CDT 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND MECANICO = :Mecanico
					AND DTA_INICIO = :DtaInicio
					AND SEQUENCIA = :Sequencia";

            return this.DbContext.Obter<OfiCdtCompletoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Criar registro na tabela OFI_CDT
        /// </summary>
        /// <param name="registro">Registro OfiCdtCompletoModel</param>
        /// <param name="transaction">transaction</param>
        /// <returns>string</returns>
        public string CriaRegistroOfiCdt(OfiCdtCompletoModel registro, IDbTransaction transaction = null)
        {
            // Inserts all nineteen columns from registro's properties of the same names. A zero
            // count is reported through the returned text, not an exception. Errors from Execute
            // are not caught here and reach the caller unchanged.
            var sql = $@"INSERT INTO OFI_CDT (
					EMPRESA,
					REVENDA,
					MECANICO,
					DTA_INICIO,
					SEQUENCIA,
					NRO_OS,
					NRO_LANCAMENTO,
					SECAO_OFICINA,
					SERVICO,
					TIPO_SERVICO,
					EXECUTADO_SECAO,
					HORA_REAL,
					DTA_ENCERRAMENTO,
					TIPO_HORA,
					HORA_PADRAO,
					HORA_COBRADA,
					HORA_MAQUINA,
					SITUACAO,
					MOTIVO_PARADA)
					VALUES (
					:Empresa,
					:Revenda,
					:Mecanico,
					:DtaInicio,
					:Sequencia,
					:NroOs,
					:NroLancamento,
					:SecaoOficina,
					:Servico,
					:TipoServico,
					:ExecutadoSecao,
					:HoraReal,
					:DtaEncerramento,
					:TipoHora,
					:HoraPadrao,
					:HoraCobrada,
					:HoraMaquina,
					:Situacao,
					:MotivoParada)";

            // Callers have to read the returned text to tell a written record from none.
            if (this.DbContext.Execute(sql, registro, transaction) > 0L)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Atualizar registro na tabela OFI_CDT
        /// </summary>
        /// <param name="registro">Registro OfiCdtCompletoModel</param>
        /// <param name="transaction">transaction</param>
        /// <returns>string</returns>
        public string AlteraRegistroOfiCdt(OfiCdtCompletoModel registro, IDbTransaction transaction = null)
        {
            // The key columns appear in SET with the same parameters the WHERE clause matches on,
            // so they are written back unchanged and this statement cannot move a record to
            // another key. Every other column is overwritten, and a null property in registro
            // writes null.
            var sql = $@"UPDATE OFI_CDT SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						MECANICO = :Mecanico,
						DTA_INICIO = :DtaInicio,
						SEQUENCIA = :Sequencia,
						NRO_OS = :NroOs,
						NRO_LANCAMENTO = :NroLancamento,
						SECAO_OFICINA = :SecaoOficina,
						SERVICO = :Servico,
						TIPO_SERVICO = :TipoServico,
						EXECUTADO_SECAO = :ExecutadoSecao,
						HORA_REAL = :HoraReal,
						DTA_ENCERRAMENTO = :DtaEncerramento,
						TIPO_HORA = :TipoHora,
						HORA_PADRAO = :HoraPadrao,
						HORA_COBRADA = :HoraCobrada,
						HORA_MAQUINA = :HoraMaquina,
						SITUACAO = :Situacao,
						MOTIVO_PARADA = :MotivoParada
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND MECANICO = :Mecanico
					AND DTA_INICIO = :DtaInicio
					AND SEQUENCIA = :Sequencia";

            try
            {
                if (this.DbContext.Execute(sql, registro, transaction) > 0L)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    // Zero rows means no record has that key, and this is reported as text, not
                    // thrown.
                    return "Nenhum registro foi atualizado";
                }
            }
            //Pega erro de FK
            catch (Exception err)
            {
                // Any failure is rethrown as BeltaroException, with the full text of the original
                // error appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'OFI_CDT'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + err.ToString(), "");
            }
        }

        /// <summary>
        /// Excluir registro na tabela OFI_CDT
        /// </summary>
        /// <param name="empresa">Codigo da empresa</param>
        /// <param name="revenda">Codigo da revenda</param>
        /// <param name="mecanico">Codigo do mecanico</param>
        /// <param name="dtaInicio">Data Inicio</param>
        /// <param name="sequencia">Sequencia</param>
        /// <param name="transaction">transaction</param>
        /// <returns>string</returns>
        public string ExcluiRegistroOfiCdt(int empresa, int revenda, int mecanico, DateTime dtaInicio, int sequencia, IDbTransaction transaction = null)
        {
            // Deletes by the full five-column key.
            var sql = @"DELETE FROM OFI_CDT WHERE EMPRESA = :empresa
					AND REVENDA = :revenda
					AND MECANICO = :mecanico
					AND DTA_INICIO = :dtaInicio
					AND SEQUENCIA = :sequencia";

            try
            {
                var result = this.DbContext.Execute(sql, new { empresa, revenda, mecanico, dtaInicio, sequencia }, transaction);

                // A count of zero gives a message rather than an error.
                if (result > 0)
                {
                    // Example: one row removed gives "1 registro(s) excluído(s) com sucesso".
                    return $@"{result} registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return $@"Nenhum registro foi excluído.";
                }
            }
            //Pega erro de FK
            catch (Exception err)
            {
                // Rethrown as BeltaroException, carrying the original error text.
                throw new BeltaroException("Erro ao excluir registro na tabela 'OFI_CDT'." + err.ToString());
            }
        }
        #endregion

    }
}
