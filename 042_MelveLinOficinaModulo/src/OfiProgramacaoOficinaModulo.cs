using Dapper;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Results.Oficina.ProgramacaoOficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Every query below runs through the DbContext inherited from BaseModulo, so a module instance
    /// only works once that context is available.
    /// </summary>
    public class OfiProgramacaoOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Delegates to the context-taking constructor with null, so both constructors reach the
        /// same base setup.
        /// </summary>
        public OfiProgramacaoOficinaModulo() : this(null)
        {

        }

        /// <summary>
        /// Shared column list for the full-row reads; each alias equals a property name of
        /// OfiProgramacaoOficinaCompletoModel so results map by name, and the text ends with a
        /// space after the table name so that a where clause appended by concatenation does not
        /// fuse with it.
        /// </summary>
        private readonly string SelectOfiProgramacao = @" SELECT 
						                            EMPRESA Empresa,
						                            REVENDA Revenda,
						                            MECANICO Mecanico,
						                            DTA_AGENDAMENTO DtaAgendamento,
						                            DTA_INICIO DtaInicio,
						                            SECAO_OFICINA SecaoOficina,
						                            ESPECIALIDADE Especialidade,
						                            VENDEDOR Vendedor,
						                            TEMPO Tempo,
						                            DTA_ENCERRAMENTO DtaEncerramento,
						                            SITUACAO Situacao,
						                            TIPO Tipo,
						                            TIPO_SERVICO TipoServico,
						                            CONTATO Contato,
						                            NRO_SOLICITACAO NroSolicitacao,
						                            NRO_LANCAMENTO NroLancamento,
						                            NRO_OS NroOs,
						                            NRO_LANCAMENTO_OS NroLancamentoOs,
						                            MOTIVO_CANCELAMENTO_AGENDA MotivoCancelamentoAgenda,
						                            REVISAR_AGENDAMENTO RevisarAgendamento,
						                            AGENDAMENTO_DIVIDIDO AgendamentoDividido,
						                            SITUACAO_SELROZO SituacaoSelrozo,
						                            MAODEOBRA Maodeobra,
						                            VENDEDOR_RECEPCAO VendedorRecepcao,
						                            VENDEDOR_ENTREGA VendedorEntrega,
						                            DTA_PARADA DtaParada,
						                            TIPO_RE TipoRe,
						                            AD_LQS AdLqs,
						                            REVISAO_EXPRESSA RevisaoExpressa,
						                            AGENDAMENTO_FLYCHAT AgendamentoFlychat,
						                            PARCEIRO_FLYCHAT ParceiroFlychat,
						                            ID_BLOCO IdBloco
					                            FROM OFI_PROGRAMACAO_OFICINA ";



        public OfiProgramacaoOficinaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        
        public List<IDictionary<string, object>> DictionaryProgramacaoPorContato(int Empresa, int Revenda, int Contato, int NroSolicitacao, int NroLancamento, IDbTransaction conexao = null)
        {
            // Select * reads every column, and the rows come back as string-keyed dictionaries
            // instead of a typed model, so none of the aliases used elsewhere apply here; Contato
            // is an int in this method, while most other methods take it as a long.
            const string sql = "Select * from OFI_PROGRAMACAO_OFICINA where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and NRO_SOLICITACAO = :NroSolicitacao and NRO_LANCAMENTO = :NroLancamento";
            return DbContext.ToListDictionary(sql, new { Empresa, Revenda, Contato, NroSolicitacao, NroLancamento }, conexao);
        }


        public void ExcluirOfiProgramacaoOficina(int empresa, int revenda, int nroOs, long contato, int nroLancamento, int nroSolicitacao, IDbTransaction transaction = null)
        {
            // All six columns must match, OS and contact included. Watch overload resolution: a
            // call with six int arguments picks the Mecanico overload further down, because an
            // exact int match beats the int-to-long conversion this overload needs for contato.
            // Only a long contato value reaches this method.
            const string sql =
                @" DELETE FROM OFI_PROGRAMACAO_OFICINA 
                      WHERE EMPRESA = :empresa
                    AND REVENDA = :revenda
                    AND NRO_OS = :nroOs
                    AND CONTATO = :contato
                    AND NRO_LANCAMENTO = :nroLancamento
                      AND NRO_SOLICITACAO = :nroSolicitacao ";


            DbContext.Execute(sql,
                new { empresa, revenda, nroOs, contato, nroLancamento, nroSolicitacao },
                transaction);
        }

        public void ExcluirOfiProgramacaoOficina(int empresa, int revenda, DateTime dtaAgendamento, IDbTransaction transaction = null)
        {
            // Deletes every row of the company and dealer whose start equals dtaAgendamento
            // exactly, for all mechanics at once. A value holding only a date therefore hits only
            // rows stored at midnight, not the whole day.
            const string sql = @"DELETE FROM OFI_PROGRAMACAO_OFICINA WHERE        EMPRESA = :empresa AND
        REVENDA = :revenda AND
        DTA_AGENDAMENTO = :dtaAgendamento ";


            DbContext.Execute(sql,
                new { empresa, revenda, dtaAgendamento },
                transaction);
        }

        public void ExcluirOfiProgramacaoOficina(int empresa, int revenda, long contato, int nroLancamento, int nroSolicitacao,
            IDbTransaction transaction = null)
        {
            // Five int arguments resolve to this overload, since the fifth one cannot convert to
            // IDbTransaction for the four-key version. It removes the solicitation item's rows for
            // any OS and any mechanic.
            const string sql =
                @" DELETE FROM OFI_PROGRAMACAO_OFICINA 
                      WHERE EMPRESA = :empresa
                    AND REVENDA = :revenda
                    AND CONTATO = :contato
                    AND NRO_LANCAMENTO = :nroLancamento
                      AND NRO_SOLICITACAO = :nroSolicitacao ";

            DbContext.Execute(sql,
                new { empresa, revenda, contato, nroLancamento, nroSolicitacao },
                transaction);
        }

        /// <summary>
        /// Excluir agenda mecanico contato
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="transaction"></param>
        public void ExcluirOfiProgramacaoOficina(int empresa, int revenda, long contato, IDbTransaction transaction = null)
        {
            // Deletes every row of the contact in any situation. An int third argument does not
            // land here: the nroOs overload (int, int, int) wins over this one because exact int
            // beats the long conversion, so the contact must be passed as long.
            const string sql = @"DELETE FROM OFI_PROGRAMACAO_OFICINA 
                        WHERE EMPRESA = :empresa AND 
                              REVENDA = :revenda AND 
                              CONTATO = :contato";

            DbContext.Execute(sql,
                new { empresa, revenda, contato },
                transaction);

        }


        /// <summary>
        /// Excluir agenda mecanico contato lancamento
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Mecanico"></param>
        /// <param name="NroOs"></param>
        /// <param name="NroSolicitacao"></param>
        /// <param name="NroLancamento"></param>
        /// <param name="transaction"></param>
        public void ExcluirOfiProgramacaoOficina(int Empresa, int Revenda, int Mecanico, int NroOs, int NroSolicitacao,
            int NroLancamento, IDbTransaction transaction = null)
        {
            // All six keys must match, mechanic included, so the same solicitation item scheduled
            // for another mechanic is left alone. Six int arguments pick this overload over the
            // one that takes contato.
            const string sql = @"DELETE FROM OFI_PROGRAMACAO_OFICINA 
                        WHERE EMPRESA = :Empresa 
                          AND REVENDA = :Revenda 
                          AND MECANICO = :Mecanico
                          AND NRO_OS = :NroOs
                          AND NRO_SOLICITACAO = :NroSolicitacao
                          AND NRO_LANCAMENTO = :NroLancamento ";

            DbContext.Execute(sql,
                new { Empresa, Revenda, Mecanico, NroOs, NroSolicitacao, NroLancamento },
                transaction);

        }

        /// <summary>
        /// Excluir agenda mecanico os
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="nroLancamentoOs"></param>
        /// <param name="transaction"></param>
        public void ExcluirOfiProgramacaoOficina(int empresa, int revenda, int nroOs, int nroLancamentoOs,
            IDbTransaction transaction = null)
        {
            // Matches on NRO_LANCAMENTO_OS rather than NRO_LANCAMENTO, so it removes the rows tied
            // to one OS item no matter which solicitation item or mechanic they belong to.
            const string sql = @"DELETE FROM OFI_PROGRAMACAO_OFICINA 
                        WHERE EMPRESA = :empresa 
                          AND REVENDA = :revenda 
                          AND NRO_OS = :nroOs
                          AND NRO_LANCAMENTO_OS = :nroLancamentoOs ";

            DbContext.Execute(sql,
                new { empresa, revenda, nroOs, nroLancamentoOs },
                transaction);

        }


        public OfiProgramacaoOficinaDataResult ObterProgramacaoOficinaData(int empresa, int revenda, int nroOs, int nroLancamentoOs, IDbTransaction transaction = null)
        {
            // The nroLancamentoOs argument is compared with NRO_LANCAMENTO here, not with
            // NRO_LANCAMENTO_OS. Only the seven aliased columns are read, so the result's other
            // properties are not filled by this query.
            const string sql = @"SELECT EMPRESA Empresa  
	       , REVENDA  Revenda  
	       ,MECANICO Mecanico  
	       ,DTA_AGENDAMENTO DtaAgendamento  
	       ,NRO_LANCAMENTO NroLancamento  
	       ,NRO_OS NroOs  
	       ,NRO_LANCAMENTO_OS NroLancamentoOs  
	FROM OFI_PROGRAMACAO_OFICINA  
	WHERE EMPRESA = :empresa AND
		  REVENDA = :revenda AND
		  NRO_OS = :nroOs AND
		  NRO_LANCAMENTO = :nroLancamentoOs ";

            return DbContext.Obter<OfiProgramacaoOficinaDataResult>(sql,
                new { empresa, revenda, nroOs, nroLancamentoOs }, transaction);
        }

        public bool ExisteRegistro(int pEmpresa, int pRevenda, Int64 pContato, int pNroSolicitacao, IDbTransaction transaction = null)
        {
            // Hands the table name, a where fragment and the binds to the base helper. The
            // anonymous object renames the p-prefixed arguments because the fragment's
            // placeholders are :Empresa, :Revenda, :Contato and :NroSolicitacao, and binds are
            // matched by name.
            return base.ExisteRegistro("OFI_PROGRAMACAO_OFICINA",
                @"EMPRESA = :Empresa 
                    and REVENDA = :Revenda 
                    and CONTATO = :Contato 
                    and NRO_SOLICITACAO = :NroSolicitacao",
                new
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda,
                    Contato = pContato,
                    NroSolicitacao = pNroSolicitacao,
                }, transaction);
        }

        public void InserirOfiProgramacaoOficina(OfiProgramacaoOficinaModel ofiProgramacaoOficinaModel, IDbTransaction transaction = null)
        {
            // Writes only ten columns; the columns left out take whatever the table defines for an
            // omitted column. The placeholders are read by name from the model, so it must expose
            // DataAgendamento and DataEncerramento, unlike CriaRegistroOfiProgramacaoOficina,
            // which binds DtaAgendamento and DtaEncerramento.
            const string sql =
                @"insert into OFI_PROGRAMACAO_OFICINA (EMPRESA,
                                                                REVENDA,
                                                                MECANICO,
                                                                DTA_AGENDAMENTO,
                                                                TEMPO,
                                                                DTA_ENCERRAMENTO,
                                                                SITUACAO,
                                                                TIPO,
                                                                CONTATO,
                                                                MOTIVO_CANCELAMENTO_AGENDA
                                                               )
                                                       values (:Empresa,
                                                               :Revenda,
                                                               :Mecanico,
                                                               :DataAgendamento,
                                                               :Tempo,
                                                               :DataEncerramento,
                                                               :Situacao,
                                                               :Tipo,
                                                               :Contato,
                                                               :MotivoCancelamentoAgenda
                                                              ) ";

            DbContext.Execute(sql, ofiProgramacaoOficinaModel, transaction);


        }

        public bool SolicitacaoPossuiProgramacaoOficina(int empresa, int revenda, Int64 contato, int nroSolicitacao, DbTransaction dbTransaction = null)
        {
            // Select 1 yields the constant 1 for a matching row. The method answers true only when
            // the scalar read equals 1.
            const string sql =
                @"Select 1 from OFI_PROGRAMACAO_OFICINA
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_SOLICITACAO = :nroSolicitacao";

            return DbContext.ObterScalar<int>(sql,
                    new { empresa, revenda, contato, nroSolicitacao }, dbTransaction) == 1;
        }
        /// <summary>
        /// Altera o tipo servico por solicitacao.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="nroSolicitacao"></param>
        /// <param name="novoTipoServico"></param>
        /// <param name="dbTransaction"></param>
        public void AlterarTipoServicoPorSolicitacao(int empresa, int revenda, Int64 contato, int nroSolicitacao, string novoTipoServico,
            DbTransaction dbTransaction = null)
        {
            // Changes TIPO_SERVICO on every schedule row of the solicitation, across all mechanics
            // and OS numbers, in one statement.
            const string sql =
                @"Update OFI_PROGRAMACAO_OFICINA
                            set TIPO_SERVICO = :novoTipoServico
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and CONTATO = :contato
                            and NRO_SOLICITACAO = :nroSolicitacao";

            DbContext.Execute(sql,
                    new { empresa, revenda, contato, nroSolicitacao, novoTipoServico }, dbTransaction);
        }


        /// <summary>
        /// Marca para revisar os agendamentos em aberto da OS.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="dbTransaction"></param>
        public void AlterarTipoServicoPorSolicitacao(int empresa, int revenda, int nroOs, IDbTransaction dbTransaction = null)
        {
            // Despite the shared name, this overload leaves TIPO_SERVICO alone: it sets
            // REVISAR_AGENDAMENTO to 'S' on the OS's rows whose SITUACAO is 'A', and rows in other
            // situations keep their flag. It is told apart from the other overload by its int
            // nroOs and IDbTransaction types.
            const string sql =
                @"Update OFI_PROGRAMACAO_OFICINA
                            set REVISAR_AGENDAMENTO = 'S'
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and NRO_OS = :nroOs
                            and SITUACAO = 'A'";

            DbContext.Execute(sql,
                    new { empresa, revenda, nroOs }, dbTransaction);
        }

        public void AtualizaDatasEMecanico(AtualizaDatasEMecanicoRequest request, IDbTransaction transaction = null)
        {
            // The request carries both the current key (Mecanico, DtaAgendamento), used in the
            // where clause, and the new start, end and mechanic. One call can therefore move a
            // slot to another time and mechanic. A request whose current key matches no row
            // updates nothing.
            const string sql = @"UPDATE OFI_PROGRAMACAO_OFICINA set DTA_AGENDAMENTO = :NovaDtaAgendamento,
                                                                    DTA_ENCERRAMENTO = :NovaDtaEncerramento,
                                                                    MECANICO = :NovoMecanico
                                                              where EMPRESA = :Empresa
                                                                and REVENDA = :Revenda
                                                                and MECANICO = :Mecanico
                                                                and DTA_AGENDAMENTO = :DtaAgendamento";

            DbContext.Execute(sql, request, transaction);
        }


        #region Agenda

        public DadosProgramacaoOficina RetornaDadosProgramacaoOficina(int empresa, int revenda, int nroOs, int nroLancamento)
        {
            // Inner joins by comma: the section is found through PROG.SECAO_OFICINA, and the
            // mechanic is joined by section, not by PROG.MECANICO. A section with three mechanics
            // thus yields three candidate rows for one schedule entry, and a row with no section
            // yields none.
            const string sql = @"SELECT PROG.DTA_AGENDAMENTO DtaAgendamento,
                                                                      MEC.NOME Nome,
                                                                      SEC.DES_SECAO DesSecao
                                                                 from OFI_PROGRAMACAO_OFICINA PROG,
                                                                      OFI_MECANICO MEC,
                                                                      OFI_SECAO SEC
                                                      where PROG.EMPRESA = :empresa
                                                        and PROG.REVENDA = :revenda
                                                        and PROG.NRO_OS = :nroOs
                                                        and PROG.NRO_LANCAMENTO = :nroLancamento
                                                        and SEC.EMPRESA = PROG.EMPRESA
                                                        and SEC.REVENDA = PROG.REVENDA
                                                        and SEC.SECAO_OFICINA = PROG.SECAO_OFICINA
                                                        and MEC.EMPRESA = SEC.EMPRESA
                                                        and MEC.REVENDA = SEC.REVENDA
                                                        and MEC.SECAO_OFICINA = SEC.SECAO_OFICINA";

            return DbContext.Obter<DadosProgramacaoOficina>(sql,
                new { empresa, revenda, nroOs, nroLancamento });
        }

        public List<DadosProgramacaoOficinaContato> RetornaDadosProgramacaoContato(int empresa, int revenda, Int64 contato)
        {
            // Each schedule row is paired with its OS service through OS, item and contact. The
            // mechanic name comes from SOR.MECANICO, the OS service's mechanic, not from PROG. All
            // joins are inner, so schedule rows without a matching OS service, service or mechanic
            // are dropped.
            const string sql = @"SELECT PROG.NRO_LANCAMENTO NroLancamento,
                                                                           PROG.NRO_SOLICITACAO NroSolicitacao,
                                                                           PROG.DTA_AGENDAMENTO DtaAgendamento,
                                                                           PROG.MAODEOBRA MaodeObra,
                                                                           SER.DETALHAMENTO_ENGENHARIA DetalhamentoEngenharia,
                                                                           SER.ADICIONAL_SERVICO AdicionalServico,
                                                                           SER.MODELO_SERVICO ModeloServico,
                                                                           SOR.QUANTIDADE Quantidade,
                                                                           MEC.NOME Nome
                                                                      from OFI_PROGRAMACAO_OFICINA PROG,
                                                                           OFI_MECANICO MEC,
                                                                           OFI_SERVICO SER,
                                                                           OFI_SERVICO_OS SOR
                                                                     WHERE PROG.EMPRESA = :empresa
                                                                       and PROG.REVENDA = :revenda
                                                                       and PROG.CONTATO = :contato
                                                                       and SOR.EMPRESA = PROG.EMPRESA
                                                                       and SOR.REVENDA = PROG.REVENDA
                                                                       and SOR.NRO_OS = PROG.NRO_OS
                                                                       and SOR.NRO_LANCAMENTO = PROG.NRO_LANCAMENTO
                                                                       and SOR.CONTATO = PROG.CONTATO
                                                                       and MEC.EMPRESA = SOR.EMPRESA
                                                                       and MEC.REVENDA = SOR.REVENDA
                                                                       and MEC.MECANICO = SOR.MECANICO
                                                                       and SER.EMPRESA = SOR.EMPRESA
                                                                       and SER.SERVICO = SOR.SERVICO";

            return DbContext.ObterLista<DadosProgramacaoOficinaContato>(sql,
                new { empresa, revenda, contato });
        }

        /// <summary>
        /// Excluir agenda mecanico os
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        public void ExcluirOfiProgramacaoOficina(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {


            // Removes every row of the OS in any situation and for any mechanic. A three-int call
            // resolves here rather than to the contact overload, so the third argument is always
            // taken as an OS number.
            var sql = @"DELETE FROM OFI_PROGRAMACAO_OFICINA 
                        WHERE EMPRESA = :empresa AND 
                              REVENDA = :revenda AND 
                              NRO_OS = :nroOs";

            this.DbContext.Execute(sql,
                new { empresa, revenda, nroOs },
                transaction);
        }

        public bool MecanicoPossuiAgendamentoFuturo(int empresa, int revenda, int mecanico, IDbTransaction transaction = null)
        {
            // DateTime.Today is midnight, so any row later than 00:00 today counts as future, even
            // one that has already started. For example, at 15:00 a row at 09:00 today is still
            // counted, while a row at exactly midnight today is not.
            var sql = @"SELECT 1
                            FROM OFI_PROGRAMACAO_OFICINA
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanico
                             AND DTA_AGENDAMENTO > :dtaAgendamento";
            // Comparing the nullable scalar with 1 turns a null result into false, because C#
            // lifted equality with null yields false.
            return DbContext.ExecuteScalar<int?>(sql,
                new { empresa, revenda, mecanico, dtaAgendamento = DateTime.Today }, transaction) == 1;
        }
        public bool MecanicoPossuiAgendamentoPeriodo(int empresa, int revenda, int mecanico, DateTime periodoInicial, DateTime periodoFinal, IDbTransaction transaction = null)
        {
            // Only rows lying wholly inside the period match: start at or after periodoInicial and
            // end at or before periodoFinal. For a period from 08:00 to 12:00, a row from 11:00 to
            // 13:00 is not counted, and neither is any row whose DTA_ENCERRAMENTO is null.
            var sql = @"SELECT 1
                            FROM OFI_PROGRAMACAO_OFICINA
                           WHERE EMPRESA = :empresa
                           	 AND REVENDA = :revenda
                             AND MECANICO = :mecanico
                             AND DTA_AGENDAMENTO >= :periodoInicial
                             AND DTA_ENCERRAMENTO <= :periodoFinal";

            return DbContext.ExecuteScalar<int?>(sql,
                new { empresa, revenda, mecanico, periodoInicial, periodoFinal }, transaction) == 1;
        }

        public void MigrarAgendamentosParaOutroMecanico(int empresa, int revenda, int mecanicoOrigem, int mecanicoDestino,
            IDbTransaction transaction = null)
        {
            // Moves every row of the origin mechanic starting at or after the cutoff to the
            // destination mechanic, in any situation.
            var sql = @"UPDATE OFI_PROGRAMACAO_OFICINA 
                             SET MECANICO = :mecanicoDestino
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanicoOrigem
                             AND DTA_AGENDAMENTO >= :dtaAgendamento";

            // The cutoff is DateTime.Now, not today's midnight as in
            // MecanicoPossuiAgendamentoFuturo. At 10:30 a row starting at 09:00 today stays with
            // the origin mechanic, and a row starting at 11:00 moves.
            DbContext.Execute(sql, new { empresa, revenda, mecanicoOrigem, mecanicoDestino, dtaAgendamento = DateTime.Now },
                transaction);
        }

        /// <summary>
        /// Retorna se os horarios de agendamento informado são validos. 
        /// </summary>
        /// <param name="request"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="mecanico"></param>
        /// <param name="dataIni"></param>
        /// <param name="dataFim"></param>
        public bool AgendamentoAutorizadoMecanico(HorarioAgendadoModel request, int empresa, int revenda, int mecanico, DateTime dataIni, DateTime dataFim)
        {
            // An existing row conflicts when its start falls in [dataIni, dataFim), its end falls
            // in (dataIni, dataFim], or it begins before and ends after the range. With a request
            // from 09:30 to 11:00, a row from 09:00 to 10:00 conflicts through its end. A row from
            // 08:00 to 09:30 does not, because touching ends are allowed.
            var sql = @"SELECT OPO.EMPRESA
                           from OFI_PROGRAMACAO_OFICINA OPO
                          where OPO.EMPRESA = :empresa
                            and OPO.REVENDA = :revenda
                            and ((OPO.DTA_AGENDAMENTO >= :dataIni and OPO.DTA_AGENDAMENTO < :dataFim)
                             or (OPO.DTA_ENCERRAMENTO > :dataIni and OPO.DTA_ENCERRAMENTO <= :dataFim)
                             or (OPO.DTA_AGENDAMENTO < :dataIni and OPO.DTA_ENCERRAMENTO > :dataFim))
                            and OPO.MECANICO = :mecanico";

            // With a request model, the row whose key (company, dealer, mechanic, start) equals
            // the model's is ignored. An appointment can then be checked against the others
            // without colliding with its own stored copy.
            if (request != null)
            {
                sql += @" and not (OPO.EMPRESA = :empresaModel
                               and OPO.REVENDA = :revendaModel
                               and OPO.MECANICO = :mecanicoModel
                               and OPO.DTA_AGENDAMENTO = :horaIniModel)";
            }

            // The parameter object always carries the model placeholders, filled with 0 and
            // DateTime.Now when request is null; they are referenced only if the clause above was
            // appended. A null or empty EMPRESA value means no conflict and yields true, and any
            // found row yields false.
            return string.IsNullOrEmpty(DbContext.Obter<string>(sql, new
            {
                empresa,
                revenda,
                mecanico,
                dataIni,
                dataFim,
                empresaModel = request?.Empresa ?? 0,
                revendaModel = request?.Revenda ?? 0,
                mecanicoModel = request?.Mecanico ?? 0,
                horaIniModel = request?.DtaAgendamento ?? DateTime.Now
            }));
        }

        /// <summary>
        /// Retorna o registro do OfiProgramacaoOficina relacionado ao registro OfiServicoOs
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="mecanico"></param>
        /// <param name="contato"></param>
        /// <param name="dtaAgendamento"></param>
        /// <returns></returns>
        public DadosAgendaMecanicoCopia SelecionaProgramacaoOficinaServicoOs(int empresa, int revenda, int mecanico, Int64 contato, DateTime dtaAgendamento)
        {
            // The left outer join keeps the schedule row even when no OS service is linked,
            // leaving NroOs and NroLancamentoOs null. The link goes through
            // OSO.NRO_LANCAMENTO_SOL, the OS service's solicitation item, matched against
            // OPO.NRO_LANCAMENTO.
            const string sql = @"SELECT OPO.CONTATO Contato,
                                               OPO.NRO_SOLICITACAO NroSolicitacao,
                                               OPO.NRO_LANCAMENTO NroLancamento,
                                               OSO.NRO_OS NroOs,
                                               OSO.NRO_LANCAMENTO NroLancamentoOs
                                          from OFI_PROGRAMACAO_OFICINA OPO
                                          left outer join OFI_SERVICO_OS OSO
                                            on OSO.EMPRESA = OPO.EMPRESA
                                           and OSO.REVENDA = OPO.REVENDA
                                           and OSO.CONTATO = OPO.CONTATO
                                           and OSO.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO
                                           and OSO.NRO_LANCAMENTO_SOL = OPO.NRO_LANCAMENTO
                                         where OPO.EMPRESA = :empresa
                                           and OPO.REVENDA = :revenda
                                           and OPO.MECANICO = :mecanico
                                           and OPO.CONTATO = :contato
                                           and OPO.DTA_AGENDAMENTO = :dtaAgendamento";

            return DbContext.Obter<DadosAgendaMecanicoCopia>(sql, new { empresa, revenda, mecanico, contato, dtaAgendamento });
        }


        public OfiProgramacaoOficinaCompletoModel SelecionaProgramacaoOficina(int empresa, int revenda, int mecanico, DateTime dtaAgendamento, IDbTransaction transaction = null)
        {
            // Exact-key read of one full row: company, dealer, mechanic and the precise
            // DTA_AGENDAMENTO.
            var sql = SelectOfiProgramacao + @" where EMPRESA = :empresa
                                                  and REVENDA = :revenda
                                                  and MECANICO = :mecanico
                                                  and DTA_AGENDAMENTO = :dtaAgendamento";

            return DbContext.Obter<OfiProgramacaoOficinaCompletoModel>(sql, new { empresa, revenda, mecanico, dtaAgendamento }, transaction);
        }


        /// <summary>
        /// Retorna a programacao da oficina apenas se o agendamento nao estiver como CONCLUIDO ou CANCELADO
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="mecanico"></param>
        /// <param name="dtaAgenda"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public OfiProgramacaoOficinaCompletoModel SelecionaProgramacaoOficinaSituacaoA(int empresa, int revenda, int mecanico,
            DateTime dtaAgenda, IDbTransaction transaction = null)
        {
            // The window is exclusive at both ends: after today's midnight and before dtaAgenda,
            // with SITUACAO 'A' only. If dtaAgenda is 14:00 today, open rows from just after 00:00
            // up to just before 14:00 match; a dtaAgenda at or before today's midnight matches
            // nothing.
            var sql = SelectOfiProgramacao + @" where EMPRESA = :empresa
                                                   and REVENDA = :revenda
                                                   and MECANICO = :mecanico
                                                   and DTA_AGENDAMENTO > :dtaAgendamento
                                                   and DTA_AGENDAMENTO < :dtaAgenda
                                                   and SITUACAO = 'A'";

            return DbContext.Obter<OfiProgramacaoOficinaCompletoModel>(sql,
                new { empresa, revenda, mecanico, dtaAgendamento = DateTime.Now.Date, dtaAgenda }, transaction);
        }

        /// <summary>
        /// Seleciona todos os registros que estão dentro da codição OME-CAP-RENNOTIA 
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="mecanico"></param>
        /// <param name="dtaAgenda"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public List<OfiProgramacaoOficinaCompletoModel> SelecionaProgramacaoOficinaCdt(int empresa, int revenda, int mecanico,
            DateTime dtaAgenda, IDbTransaction transaction = null)
        {
            // Selects the mechanic's rows strictly inside the day that contains dtaAgenda, ordered
            // by start. Both bounds are exclusive, so a row stored at exactly 00:00 of that day is
            // not returned.
            var sql = SelectOfiProgramacao + @" where EMPRESA = :empresa
                                                  and REVENDA = :revenda
                                                  and MECANICO = :mecanico
                                                  and DTA_AGENDAMENTO > :dtaAgenda
                                                  and DTA_AGENDAMENTO < :dtaAgendamento
                                                order by DTA_AGENDAMENTO";

            // The binds are named opposite to the method argument: :dtaAgenda is the day's
            // midnight, and :dtaAgendamento is the next day's midnight. For dtaAgenda at 14:30 on
            // day D, these are D 00:00 and D+1 00:00.
            return DbContext.ObterLista<OfiProgramacaoOficinaCompletoModel>(sql,
                new { empresa, revenda, mecanico, dtaAgenda = dtaAgenda.Date, dtaAgendamento = dtaAgenda.AddDays(1).Date }, transaction);
        }

        public List<OfiProgramacaoOficinaCompletoModel> SelecionaProgramacaoOficinaSituacao(int empresa, int revenda, int mecanico, List<string> situacoes,
            DateTime dtaAgendamentoIni, DateTime dtaAgendamentoFim, IDbTransaction transaction = null)
        {
            // The situations list is bound to the IN clause. The start is inclusive at
            // dtaAgendamentoIni as given, and the end is exclusive.
            var sql = $@" {SelectOfiProgramacao} 
					                            where EMPRESA = :empresa
                                                  and REVENDA = :revenda
                                                  and MECANICO = :mecanico
                                                  and SITUACAO in :situacoes
                                                  and DTA_AGENDAMENTO >= :dtaAgendamentoIni
												  AND DTA_AGENDAMENTO < :dtaAgendamentoFim
                                                order by DTA_AGENDAMENTO ";

            // Only the end is cut to its date. An end of 15:00 on day D becomes D 00:00, so
            // nothing from day D is returned; to include day D, pass any time on D+1.
            return DbContext.ObterLista<OfiProgramacaoOficinaCompletoModel>(sql,
                new
                {
                    empresa,
                    revenda,
                    mecanico,
                    situacoes,
                    dtaAgendamentoIni,
                    dtaAgendamentoFim = dtaAgendamentoFim.Date
                }, transaction);
        }


        public List<OfiProgramacaoOficinaCompletoModel> ConsultaProgramacaoOficina(ConsultaProgramacaoOficinaRequest request)
        {
            // Mecanico is nullable on the request, and a missing value is reported to the user as
            // a dialog error rather than running the query.
            if (request.Mecanico == null)
            {
                throw new BeltaroException("O campo mecanico deve ser preenchido.",
                    null, (int)BeltaroDialogTypeEnum.OkStatus);
            }

            // Both bounds come from DtaConsulta through the PrimeiraHora and UltimaHora extensions
            // and are used in an inclusive between below.
            var dataInicial = request.DtaConsulta.PrimeiraHora();
            var dataFinal = request.DtaConsulta.UltimaHora();

            var sql = $@" {SelectOfiProgramacao}
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND MECANICO = :Mecanico
					AND DTA_AGENDAMENTO between :DataInicial and :DataFinal 
                    order by DTA_AGENDAMENTO ";

            var retorno = DbContext.ObterLista<OfiProgramacaoOficinaCompletoModel>(sql,
                new { request.Empresa, request.Revenda, request.Mecanico, DataInicial = dataInicial, DataFinal = dataFinal });

            // An empty result is reported as a dialog exception, so callers never receive an empty
            // list from this method.
            if (!retorno.Any())
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.",
                    null, (int)BeltaroDialogTypeEnum.OkStatus);
            }

            foreach (var programacao in retorno)
            {
                // Tempo is rewritten on each returned model through Trunca(2), so callers see the
                // adjusted value and not the stored one.
                programacao.Tempo = programacao.Tempo.Trunca(2);
            }

            return retorno;
        }

        /// <summary>
        /// Exclui o servico da agenda
        /// </summary>
        /// <param name="request"></param>
        /// <exception cref="BeltaroException"></exception>
        public void ExcluiProgramacaoOficina(ExcluiProgramacaoOficinaRequest request)
        {
            // VerificaPermissao throws a dialog exception when the user lacks function 25, so a
            // denied user never gets past this check.
            if (!VerificaPermissao(request.Usuario, 25))
            {
                return;
            }

            // The row is found by the request's exact key; the binds Empresa, Revenda, Mecanico
            // and DtaAgendamento are read by name from the request object.
            var sql = $@" {SelectOfiProgramacao}
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND MECANICO = :Mecanico
					AND DTA_AGENDAMENTO = :DtaAgendamento ";

            var programacao = DbContext.Obter<OfiProgramacaoOficinaCompletoModel>(sql, request);

            // Deletion needs an existing row in situation 'A'; a missing row or any other
            // situation stops here before anything is changed.
            if (programacao == null || programacao.Situacao != 'A')
            {
                throw new BeltaroException("O serviço não pode ser excluído pois está em execução ou já foi encerrado.", null, (int)BeltaroDialogTypeEnum.OkStatus);
            }

            // Confirmation is a round trip: the first call, without an answer, throws a yes/no
            // dialog, and the caller must send the same request again with PerguntaExcluirItem
            // set.
            if (string.IsNullOrEmpty(request.PerguntaExcluirItem))
            {
                var mensagem = "Excluir este registro?";
                var dialogoPergunta = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);

                throw new BeltaroException("Operação necessita de confirmação", "",
                    null, (int)BeltaroDialogTypeEnum.YesNoQuestion, "", dialogoPergunta);
            }

            // Only the exact answer "S" continues; any other non-empty answer aborts with a notice
            // and nothing is changed.
            if (request.PerguntaExcluirItem != "S")
            {
                throw new BeltaroException("Ação não realizada!", null, (int)BeltaroDialogTypeEnum.OkStatus);
            }

            #region OfiSolicitacao
            // The linked solicited service, found by contact, solicitation and item, loses its
            // mechanic and gets Agendado 'N' before the schedule row goes away.
            var ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo();

            var ofiServicoSolicitado =
                ofiServicoSolicitadoModulo.ObterOfiServicoSolicitadoPorNroSolicitacaoESituacao(
                    programacao.Empresa, programacao.Revenda, programacao.Contato, programacao.NroSolicitacao, programacao.NroLancamento);

            if (ofiServicoSolicitado != null)
            {
                ofiServicoSolicitado.Mecanico = null;
                ofiServicoSolicitado.Agendado = 'N';

                ofiServicoSolicitadoModulo.AtualizaOfiServicoSolicitado(ofiServicoSolicitado);
            }
            #endregion

            #region OfiServicoOs
            // The linked OS service loses its mechanic and gets situation "O". Null OS or item
            // numbers are sent as 0, and the -1 argument is passed as given.
            var ofiServicoOsModulo = new OfiServicoOSModulo();

            var ofiServicoOs = ofiServicoOsModulo.ObterOfiServicoOs(
                programacao.Empresa, programacao.Revenda, programacao.NroOs ?? 0, programacao.NroLancamento ?? 0, -1);

            if (ofiServicoOs != null)
            {
                ofiServicoOs.Mecanico = null;
                ofiServicoOs.Situacao = "O";

                ofiServicoOsModulo.PutOfiServicoOS(ofiServicoOs, programacao.NroOs ?? 0, programacao.NroLancamento ?? 0);
            }
            #endregion

            #region OfiProgramacaoOficina
            // The schedule row is deleted last, by the key read from the database rather than from
            // the request. None of the three steps is given a transaction here.
            ExcluiRegistroOfiProgramacaoOficina(programacao.Empresa, programacao.Revenda, programacao.Mecanico, programacao.DtaAgendamento);
            #endregion
        }


        /// <summary>
        /// Exclui o registro da programacao
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="mecanico"></param>
        /// <param name="dtaAgendamento"></param>
        /// <param name="transaction"></param>
        public void ExcluiRegistroOfiProgramacaoOficina(int empresa, int revenda, int mecanico, DateTime dtaAgendamento, IDbTransaction transaction = null)
        {
            // Exact-key delete; a start that differs even by seconds from the stored value removes
            // nothing.
            var sql = @"DELETE FROM OFI_PROGRAMACAO_OFICINA 
                        WHERE EMPRESA = :empresa
						AND REVENDA = :revenda
						AND MECANICO = :mecanico
						AND DTA_AGENDAMENTO = :dtaAgendamento";

            DbContext.Execute(sql,
                new { empresa, revenda, mecanico, dtaAgendamento },
                transaction);
        }

        /// <summary>
        /// Verifica se a função do usuario é valida
        /// </summary>
        /// <param name="usuario"></param>
        /// <param name="funcao"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        private bool VerificaPermissao(int usuario, int funcao)
        {
            // Returns true or throws; a false result is turned into a dialog exception that names
            // the function number.
            var retorno = new FuncoesGerais().PermissaoFuncao(usuario, funcao);

            if (!retorno)
            {
                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{funcao}].",
                    null, (int)BeltaroDialogTypeEnum.OkStatus);
            }

            return retorno;
        }

        public bool TemReprogramacaoExecutando(int empresa, int revenda, int? mecanico, char situacao, int? nroOs, int? nroLancamento, DateTime? dtaAgendamento)
        {
            // True when the mechanic has another row of the same OS item in the given situation at
            // a different start. Null arguments make their comparisons unknown in SQL, so nothing
            // matches.
            var sql = @"Select EMPRESA from OFI_PROGRAMACAO_OFICINA
                           where EMPRESA = :empresa
                           and REVENDA = :revenda
                          and MECANICO = :mecanico
                          and SITUACAO = :situacao
                          and NRO_OS = :nroOs
                          and NRO_LANCAMENTO = :nroLancamento
                          and DTA_AGENDAMENTO <> :dtaAgendamento ";

            // The greater-than test against a null int? is false in C#, so no row means false.
            return DbContext.ObterScalar<int?>(sql,
                new
                {
                    empresa,
                    revenda,
                    mecanico,
                    situacao,
                    nroOs,
                    nroLancamento,
                    dtaAgendamento
                }) > 0;
        }

        public bool TemOutraOsSituacao(int empresa, int revenda, int? mecanico, char situacao, int? nroOs, DateTime? dtaAgendamento)
        {
            // True when the mechanic has a row in the given situation for a different OS starting
            // after dtaAgendamento. A null nroOs matches nothing, because <> with NULL is never
            // true in SQL.
            var sql = @"select EMPRESA
                          from OFI_PROGRAMACAO_OFICINA 
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                          and MECANICO = :mecanico
                          and SITUACAO = :situacao
                          and NRO_OS <> :nroOs
                          and DTA_AGENDAMENTO > :dtaAgendamento ";

            return DbContext.ObterScalar<int?>(sql,
                new
                {
                    empresa,
                    revenda,
                    mecanico,
                    situacao,
                    nroOs,
                    dtaAgendamento
                }) > 0;
        }


        public DateTime? RetornaDtaEncerramento(int empresa, int revenda, int? mecanico, DateTime? dtaAgendamento)
        {
            // Returns the end time of the row with the exact key. A null mechanic or start matches
            // no row.
            var sql = @"select DTA_ENCERRAMENTO
                          from OFI_PROGRAMACAO_OFICINA 
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                          and MECANICO = :mecanico
                          and DTA_AGENDAMENTO = :dtaAgendamento ";

            return DbContext.ObterScalar<DateTime?>(sql,
                new
                {
                    empresa,
                    revenda,
                    mecanico,
                    dtaAgendamento
                });
        }

        public int? RetornaNroLancamentoOfiProgramacaoOficina(int empresa, int revenda, int mecanico, int nroOs, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            // Looks up a row by NRO_LANCAMENTO_OS, which the nroLancamento argument is bound to,
            // and returns that row's NRO_LANCAMENTO; the int? result type lets the answer be null.
            return DbContext.ObterScalar<int?>(@"SELECT NRO_LANCAMENTO
                                                    from OFI_PROGRAMACAO_OFICINA
                                                   where EMPRESA = :empresa
                                                     and REVENDA = :revenda
                                                     and MECANICO = :mecanico
                                                     and NRO_OS = :nroOs
                                                     and NRO_SOLICITACAO = :nroSolicitacao
                                                     and NRO_LANCAMENTO_OS = :nroLancamento",
                 new
                 {
                     empresa,
                     revenda,
                     mecanico,
                     nroOs,
                     nroSolicitacao,
                     nroLancamento
                 },
                transaction);
        }

        public void AtualizaSituacaoEProgramacaoOficina(int empresa, int revenda, int mecanico, int nroOs, int nroLancamentoSolicitacao, int nroSolicitacao, IDbTransaction transaction = null)
        {
            // Sets situation 'E' on the rows whose NRO_LANCAMENTO equals the solicitation item
            // number, for the given mechanic, OS and solicitation.
            DbContext.Execute(@"update OFI_PROGRAMACAO_OFICINA set SITUACAO = 'E'
                                      where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and MECANICO = :mecanico
                                        and NRO_OS = :nroOs
                                        and NRO_LANCAMENTO = :nroLancamentoSolicitacao
                                        and NRO_SOLICITACAO = :nroSolicitacao",
                new
                {
                    empresa,
                    revenda,
                    mecanico,
                    nroOs,
                    nroLancamentoSolicitacao,
                    nroSolicitacao,
                }, transaction);
        }

        public string CriaRegistroOfiProgramacaoOficina(OfiProgramacaoOficinaCompletoModel registro, IDbTransaction transaction = null)
        {
            // Writes all 32 columns with placeholders named like the aliases in
            // SelectOfiProgramacao, so a model read by the Seleciona methods can be inserted again
            // as it is.
            const string sql = @"INSERT INTO OFI_PROGRAMACAO_OFICINA (
					EMPRESA,
					REVENDA,
					MECANICO,
					DTA_AGENDAMENTO,
					DTA_INICIO,
					SECAO_OFICINA,
					ESPECIALIDADE,
					VENDEDOR,
					TEMPO,
					DTA_ENCERRAMENTO,
					SITUACAO,
					TIPO,
					TIPO_SERVICO,
					CONTATO,
					NRO_SOLICITACAO,
					NRO_LANCAMENTO,
					NRO_OS,
					NRO_LANCAMENTO_OS,
					MOTIVO_CANCELAMENTO_AGENDA,
					REVISAR_AGENDAMENTO,
					AGENDAMENTO_DIVIDIDO,
					SITUACAO_SELROZO,
					MAODEOBRA,
					VENDEDOR_RECEPCAO,
					VENDEDOR_ENTREGA,
					DTA_PARADA,
					TIPO_RE,
					AD_LQS,
					REVISAO_EXPRESSA,
					AGENDAMENTO_FLYCHAT,
					PARCEIRO_FLYCHAT,
					ID_BLOCO)
					VALUES (
					:Empresa,
					:Revenda,
					:Mecanico,
					:DtaAgendamento,
					:DtaInicio,
					:SecaoOficina,
					:Especialidade,
					:Vendedor,
					:Tempo,
					:DtaEncerramento,
					:Situacao,
					:Tipo,
					:TipoServico,
					:Contato,
					:NroSolicitacao,
					:NroLancamento,
					:NroOs,
					:NroLancamentoOs,
					:MotivoCancelamentoAgenda,
					:RevisarAgendamento,
					:AgendamentoDividido,
					:SituacaoSelrozo,
					:Maodeobra,
					:VendedorRecepcao,
					:VendedorEntrega,
					:DtaParada,
					:TipoRe,
					:AdLqs,
					:RevisaoExpressa,
					:AgendamentoFlychat,
					:ParceiroFlychat,
					:IdBloco)";

            // A positive count from Execute gives the success text; zero or less gives the other
            // message. Callers receive text, not a flag.
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Seleciona programacao da oficina atraves do nro OS e lancamento
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="nroOs"></param>
        /// <param name="nroLancamento"></param>
        /// <param name="dtaAgendamento"></param>
        /// <returns></returns>
        public OfiProgramacaoOficinaCompletoModel RetornaProgramacaoNroOsLancamento(int empresa, int revenda, int nroOs, int nroLancamento, DateTime dtaAgendamento)
        {
            // Filters depend on the dealer's brand: "TOYO" matches NRO_LANCAMENTO, others match
            // NRO_LANCAMENTO_OS. The brand "RENNOTIA" with TipoMarca 'C' also accepts situation 'P'.
            var geral = new GerRevendaModulo().ObterGerRevenda(empresa, revenda);

            // The pieces are joined by concatenation, and each one starts with spaces so they
            // don't fuse. The "(SITUACAO = 'A'" opened below is closed by the ")" added before
            // order by, with or without the 'P' alternative. In the 'C' brand case the tail reads:
            // and (SITUACAO = 'A' or SITUACAO = 'P' ) order by DTA_AGENDAMENTO. The start is
            // compared strictly (>), so a row at exactly dtaAgendamento is skipped.
            string sql = SelectOfiProgramacao + @"
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and NRO_OS = :nroOs ";
            if (geral.Marca == "TOYO")
            {
                sql += @"   and NRO_LANCAMENTO = :nroLancamento ";
            }
            else
            {
                sql += @"   and NRO_LANCAMENTO_OS = :nroLancamento ";
            }
            sql += @"   and DTA_AGENDAMENTO > :dtaAgendamento 
                            and (SITUACAO = 'A' ";
            if (geral.Marca == "RENNOTIA" && geral.TipoMarca == 'C')
            {
                sql += @"    or SITUACAO = 'P' ";
            }

            sql += @"  ) order by DTA_AGENDAMENTO ";

            return DbContext.Obter<OfiProgramacaoOficinaCompletoModel>(sql,
                new { empresa, revenda, nroOs, nroLancamento, dtaAgendamento });
        }

        /// <summary>
        /// Altera a programacao para a nova situacao
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="mecanico"></param>
        /// <param name="dtaAgendamento"></param>
        public void AlteraNovaSituacaoProgramacaoOficina(int empresa, int revenda, int mecanico, int nroOs, int nroLancamentoOs, DateTime dtaAgendamento, char situacaoNova)
        {
            // Only rows already in situation 'P', for that OS item and starting at or after
            // dtaAgendamento, take the new situation. These are the rows that
            // MantemAbertoSituacaoProgramacaoOficina produces.
            var sql = @"UPDATE OFI_PROGRAMACAO_OFICINA 
                             SET SITUACAO = :situacaoNova
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanico
                             and NRO_OS = :nroOs
                             and NRO_LANCAMENTO_OS = :nroLancamentoOs
                             AND DTA_AGENDAMENTO >= :dtaAgendamento
                              and SITUACAO = 'P' ";

            DbContext.Execute(sql, new { empresa, revenda, mecanico, nroOs, nroLancamentoOs, dtaAgendamento, situacaoNova });
        }
        /// <summary>
        /// Altera a situação de toda a programação do carro selecionado.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="mecanico"></param>
        /// <param name="dtaAgendamento"></param>
        /// <param name="novoMecanico"></param>
        /// <param name="dataInicial"></param>
        public void AlteraSituacaoServicoSelecionado(int empresa, int revenda, int mecanico, DateTime dtaAgendamento, int? novoMecanico, DateTime? dataInicial)
        {
            // The dealer record decides whether the update also reassigns the mechanic and start
            // date.
            var geral = new GerRevendaModulo().ObterGerRevenda(empresa, revenda);
            // The exact-key row always becomes 'X'. For the one brand the branch checks, MECANICO
            // and DTA_INICIO are set too; for other brands novoMecanico and dataInicial are bound
            // but do not appear in the SQL. A null novoMecanico on that brand writes NULL into
            // MECANICO.
            var sql = @"UPDATE OFI_PROGRAMACAO_OFICINA 
                             SET SITUACAO = 'X' ";
            if (geral.Marca == "TOYO")
            {
                sql += " , MECANICO = :novoMecanico" +
                       "\n                            , DTA_INICIO = :dataInicial ";
            }
            sql += @" WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanico
                             and DTA_AGENDAMENTO = :dtaAgendamento ";

            DbContext.Execute(sql, new { empresa, revenda, mecanico, dtaAgendamento, novoMecanico, dataInicial });
        }

        public List<OfiProgramacaoOficinaCompletoModel> RetornaProgramacaoHorarios(int empresa, int revenda, int mecanico, string situacoes, DateTime[] listaHorarios, DateTime dtaAgendamento
            , IDbTransaction transaction = null)
        {
            // The database kind selects the format of the date literals that CNPUtils.DataHoraPSql
            // writes into the SQL text below.
            string tipo = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            var sql = SelectOfiProgramacao + @"
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and MECANICO = :mecanico
                                and SITUACAO in :listaSituacoes ";

            // With no explicit times, a 24-hour window starting at dtaAgendamento as given is
            // used. For a start at 08:00 that window runs up to 08:00 on the next day, not to
            // midnight.
            if (listaHorarios.Length == 0)
            {
                sql += @"   and DTA_AGENDAMENTO >= :dtaAgendamento
                            and DTA_AGENDAMENTO < :dtaFimAgendamento ";
            }
            else
            {
                sql += " and (";
                foreach (var horario in listaHorarios)
                {
                    // Each time is written into the SQL as a literal, not as a bind. For times
                    // 09:00 and 10:00 the clause becomes (DTA_AGENDAMENTO = <09:00>)
                    // or(DTA_AGENDAMENTO = <10:00>) or, and then the trailing part is cut.
                    sql += "(DTA_AGENDAMENTO = " + CNPUtils.DataHoraPSql(horario, tipo) + ") or";
                }

                // The length passed is two characters less than the text, which is the width of
                // the "or" the loop leaves at the end, before the closing parenthesis is added.
                sql = CNPUtils.Copy(sql, 0, sql.Length - 2);
                sql += ") ";
            }

            sql += " order by DTA_AGENDAMENTO ";

            // The comma-separated situations string is turned into a list for the IN clause
            // through ListaSituacoes.
            return DbContext.ObterLista<OfiProgramacaoOficinaCompletoModel>(sql,
                new { empresa, revenda, mecanico, listaSituacoes = ListaSituacoes(situacoes), dtaAgendamento, dtaFimAgendamento = dtaAgendamento.AddDays(1) }, transaction);
        }

        private static List<string> ListaSituacoes(string situacoes)
        {
            // Splits on commas, then strips spaces and single or double quotes. For example, "'A',
            // \"P\", ,'' " gives [A, P], since empty pieces are dropped before and after trimming.
            // A null or empty string gives an empty list.
            return (situacoes ?? string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim().Trim('\'', '"').Trim())
                .Where(s => s.Length > 0)
                .ToList();
        }

        public void DeletaProgramacaoAnterior(DeletaProgramacaoAnteriorRequest request, IDbTransaction transaction = null)
        {
            // Removes the rows of the solicitation item that start strictly after DtaAgendamento;
            // the row at DtaAgendamento itself and earlier rows are kept. The binds come by name
            // from the request.
            var sql = @"delete from OFI_PROGRAMACAO_OFICINA 
                        where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and MECANICO = :Mecanico
                                    and NRO_OS = :NroOs
                                    and NRO_SOLICITACAO = :NroSolicitacao
                                    and NRO_LANCAMENTO = :NroLancamento
                                    and DTA_AGENDAMENTO > :DtaAgendamento";

            DbContext.Execute(sql, request, transaction);
        }
        public bool ExisteInterseccaoHorarios(int empresa, int revenda, int mecanico, DateTime dataIni, DateTime dataFim
            , IDbTransaction transaction = null)
        {
            // Uses the same three-way overlap test as AgendamentoAutorizadoMecanico but with the
            // opposite meaning (true when a row overlaps) and without the self-exclusion. An
            // existing appointment checked against its own times therefore always reports an
            // intersection.
            string sql = " select OPO.DTA_AGENDAMENTO " +
                         " from OFI_PROGRAMACAO_OFICINA OPO " +
                         "where OPO.EMPRESA = :empresa" +
                         "  and OPO.REVENDA = :revenda" +
                         "  and OPO.MECANICO = :mecanico" +
                         " and ((OPO.DTA_AGENDAMENTO >= :dataIni" +
                         "  and OPO.DTA_AGENDAMENTO < :dataFim) " +
                         "   or (OPO.DTA_ENCERRAMENTO  > :dataIni" +
                         "  and OPO.DTA_ENCERRAMENTO  <= :dataFim) " +
                         "   or (OPO.DTA_AGENDAMENTO < :dataIni" +
                         "  and OPO.DTA_ENCERRAMENTO  > :dataFim)) ";

            return !String.IsNullOrEmpty(DbContext.ExecuteScalar<string>(sql, new { empresa, revenda, mecanico, dataIni, dataFim }, transaction));

        }

        public bool MesmoServicoAgendado(MesmoServicoAgendadoModel request, IDbTransaction transaction = null)
        {
            // Restricted to rows of the mechanic and OS whose OS has a service with the given item
            // and service code, and whose times overlap the range by the same three-way test.
            // Distinct collapses the duplicates that the OS service join produces.
            string sql = " select distinct " +
				"\topo.DTA_AGENDAMENTO " +
				"from " +
				"\tOFI_PROGRAMACAO_OFICINA opo " +
				"inner join OFI_ORDEM_SERVICO oos on " +
				"\t(oos.EMPRESA = opo.EMPRESA " +
				"\t\tand oos.REVENDA = opo.REVENDA " +
				"\t\tand oos.NRO_OS = opo.NRO_OS) " +
				"inner join OFI_SERVICO_OS oso on " +
				"\t(oso.EMPRESA = oos.EMPRESA " +
				"\t\tand oso.REVENDA = oos.REVENDA " +
				"\t\tand oso.NRO_OS = oos.NRO_OS) " +
				"where " +
				"\topo.EMPRESA = :Empresa" +
				"\tand opo.REVENDA = :Revenda" +
				"\tand opo.MECANICO = :Mecanico" +
				"\tand opo.NRO_OS = :NroOs" +
				"\tand oso.NRO_LANCAMENTO = :NroLancamento" +
				"\tand oso.SERVICO = :Servico" +
                         " and ((OPO.DTA_AGENDAMENTO >= :DataIni" +
                         " and OPO.DTA_AGENDAMENTO < :DataFim) " +
                         "  or (OPO.DTA_ENCERRAMENTO  > :DataIni" +
                         " and OPO.DTA_ENCERRAMENTO  <= :DataFim) " +
                         "  or (OPO.DTA_AGENDAMENTO < :DataIni" +
                         " and OPO.DTA_ENCERRAMENTO  > :DataFim)) ";

            // The binds Empresa, Revenda, Mecanico, NroOs, NroLancamento, Servico, DataIni and
            // DataFim are read by name from the request; any returned start value means true.
            return !String.IsNullOrEmpty(DbContext.ExecuteScalar<string>(sql, request, transaction));

        }

        public void AtualizaSituacaoProgramacaoOficina(int empresa, int revenda, int? mecanico, DateTime? dtaAgendamento,
            char situacao, IDbTransaction transaction = null)
        {
            // Exact-key update; a null mechanic or start matches no row, because = NULL is never
            // true in SQL.
            var sql = @"update OFI_PROGRAMACAO_OFICINA
                            set SITUACAO = :situacao 
                        where EMPRESA = :empresa
                            and REVENDA = :revenda 
                            and MECANICO = :mecanico
                            and DTA_AGENDAMENTO = :dtaAgendamento ";

            DbContext.Execute(sql, new { empresa, revenda, mecanico, dtaAgendamento, situacao }, transaction);
        }

        public void AtualizaSituacaoProgramacaoOficina(AtualizaSituacaoProgramacaoOficinaContatoModel request, IDbTransaction transaction = null)
        {
            // Selects rows by contact, solicitation and MAODEOBRA instead of by start time, so
            // every row of that labor item for the mechanic and OS changes.
            var sql = @"update OFI_PROGRAMACAO_OFICINA
                            set SITUACAO = :Situacao 
                        where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and MECANICO = :Mecanico
                          and NRO_OS = :NroOs
                          and CONTATO = :Contato
                          and NRO_SOLICITACAO = :NroSolicitacao
                          and MAODEOBRA = :MaoDeObra ";

            DbContext.Execute(sql, request, transaction);
        }

        public void AtualizaSituacaoProgramacaoOficina(AtualizaSituacaoProgramacaoOficinaLancamentoModel request, IDbTransaction transaction = null)
        {
            // Changes every row of the solicitation item for the mechanic and OS, whatever its
            // start time.
            var sql = @"update OFI_PROGRAMACAO_OFICINA
                            set SITUACAO = :Situacao 
                         where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and MECANICO = :Mecanico
                            and NRO_OS = :NroOs
                            and NRO_SOLICITACAO = :NroSolicitacao
                            and NRO_LANCAMENTO = :NroLancamento ";

            DbContext.Execute(sql, request, transaction);
        }

        public void AtualizaSituacaoProgramacaoOficina(int empresa, int revenda, int? mecanico, int? nroOs,
            int? nroLancamento, char situacao)
        {
            // Same filter by OS item, but without a transaction parameter, so it cannot join a
            // caller's transaction.
            var sql = @"update OFI_PROGRAMACAO_OFICINA
                            set SITUACAO = :situacao 
                         where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and MECANICO = :mecanico
                            and NRO_OS = :nroOs
                            and NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(sql, new { empresa, revenda, mecanico, nroOs, nroLancamento, situacao });
        }


        public void AtualizaSituacaoDtaEncerramentoProgramacaoOficina(int empresa, int revenda, int? mecanico, int? nroOs,
            int? nroLancamento, char situacao, DateTime dtaEncerramento)
        {
            // Sets the situation and one end time on all matching rows, so several rows of one
            // item receive the same DTA_ENCERRAMENTO.
            var sql = @"update OFI_PROGRAMACAO_OFICINA
                            set SITUACAO = :situacao, DTA_ENCERRAMENTO = :dtaEncerramento
                         where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and MECANICO = :mecanico
                            and NRO_OS = :nroOs
                            and NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(sql, new { empresa, revenda, mecanico, nroOs, nroLancamento, situacao, dtaEncerramento });
        }


        /// <summary>
        /// Mantém aberto em aberto toda a programacao de agendamento, apenas se estiver em aberto - *use a trigger
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="mecanico"></param>
        /// <param name="nroOs"></param>
        /// <param name="nroLancamentoSol"></param>
        /// <param name="dtaAgendamento"></param>
        /// <param name="transaction"></param>
        public void MantemAbertoSituacaoProgramacaoOficina(int empresa, int revenda, int? mecanico, int? nroOs, int nroLancamentoSol,
            DateTime dtaAgendamento, IDbTransaction transaction = null)
        {
            // Turns 'A' rows of the OS item starting at or after dtaAgendamento into 'P'; rows in
            // any other situation are untouched. These 'P' rows are what
            // AlteraNovaSituacaoProgramacaoOficina later moves on.
            var sql = @"update OFI_PROGRAMACAO_OFICINA 
                                                            set SITUACAO = 'P'
                                                          where EMPRESA = :empresa
                                                            and REVENDA = :revenda
                                                            and MECANICO = :mecanico
                                                           and NRO_OS = :nroOs
                                                            and NRO_LANCAMENTO_OS = :nroLancamentoSol
                                                            and DTA_AGENDAMENTO >= :dtaAgendamento
                                                            and SITUACAO = 'A' ";

            DbContext.Execute(sql,
                new { empresa, revenda, mecanico, nroOs, nroLancamentoSol, dtaAgendamento },
                transaction);
        }

        public OfiProgramacaoOficinaModel ObterProgramacaoOficina(int Empresa, int Revenda, int NroOs, int NroLancamento, IDbTransaction transaction = null)
        {
            // The NroLancamento argument is compared with NRO_LANCAMENTO_OS. Only nine columns are
            // read into the smaller model.
            const string sql = @"SELECT EMPRESA Empresa, 
                               REVENDA Revenda,
                               MECANICO Mecanico,
                               DTA_AGENDAMENTO DtaAgendamento,
                               NRO_LANCAMENTO NroLancamento,
                               NRO_OS NroOs,
                               NRO_LANCAMENTO_OS NroLancamentoOs,
                               SITUACAO Situacao,
                               DTA_ENCERRAMENTO DtaEncerramento
                        FROM OFI_PROGRAMACAO_OFICINA 
                        WHERE EMPRESA = :Empresa 
                          AND REVENDA = :Revenda 
                          AND NRO_OS = :NroOs 
                          AND NRO_LANCAMENTO_OS = :NroLancamento ";

            return DbContext.Obter<OfiProgramacaoOficinaModel>(sql,
                new { Empresa, Revenda, NroOs, NroLancamento }, transaction);
        }

        public void AlterarProgramacaoOficinaCdtMecanico(OfiProgramacaoOficinaModel Filtro, IDbTransaction dbTransaction = null)
        {
            // The type name selects the date-literal format for the end date written into the SQL
            // text.
            var tipo = (DbContext.IsSqlServer()) ? "SqlServer" : "Oracle";
            // With no end date the fragment is empty and DTA_ENCERRAMENTO keeps its value;
            // otherwise the date is inlined as a literal, not bound.
            var encerramento = (Filtro.DataEncerramento.HasValue ? " ,DTA_ENCERRAMENTO = " + CNPUtils.DataHoraPSql(Filtro.DataEncerramento, tipo) + " " : "");

            // The remaining binds Empresa, Revenda, Mecanico and DtaAgendamento are read by name
            // from Filtro, so the model must expose properties with those names.
            var sql = $@" UPDATE OFI_PROGRAMACAO_OFICINA
                          SET SITUACAO = 'E'
                              {encerramento}
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND DTA_AGENDAMENTO = :DtaAgendamento";

            DbContext.Execute(sql, Filtro, dbTransaction);
        }

        public void AtualizaSituacaoProgramacaoOficinaCdt(OfiProgramacaoOficinaCompletoModel Filtro, IDbTransaction dbTransaction = null)
        {
            // Sets 'E' on every row of the solicitation item for the mechanic and OS, whatever its
            // start time.
            var sql = $@" UPDATE OFI_PROGRAMACAO_OFICINA
                          SET SITUACAO = 'E'
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND NRO_OS = :NroOs
                            AND NRO_LANCAMENTO = :NroLancamento
                            AND NRO_SOLICITACAO = :NroSolicitacao ";

            DbContext.Execute(sql, Filtro, dbTransaction);
        }

        public int ObterNumeroLancamento(OfiProgramacaoOficinaCompletoModel Filtro, IDbTransaction transaction = null)
        {
            // Translates an OS item number, read from Filtro.NroLancamentoOs, into the row's
            // NRO_LANCAMENTO, like RetornaNroLancamentoOfiProgramacaoOficina but with a
            // non-nullable int result.
            var sql = @"SELECT NRO_LANCAMENTO
                        FROM OFI_PROGRAMACAO_OFICINA
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND MECANICO = :Mecanico
                          AND NRO_OS = :NroOs
                          AND NRO_SOLICITACAO = :NroSolicitacao
                          AND NRO_LANCAMENTO_OS = :NroLancamentoOs ";


            return DbContext.ExecuteScalar<int>(sql,
                Filtro,
                transaction);
        }

        #endregion
    }
}
