/*
 * Keeps the CAC_MOVIMENTO_MARKET_SHARE table (list, fetch, insert, update, delete and next launch
 * number) and builds three market-share summaries over several sales origins. Each ConsultarResumo
 * method first validates the request and fills unselected ramo and profession slots with "-1". It
 * then concatenates one SELECT per enabled origin, joined by union, from shared constant fragments
 * and small Retorna* builders. Builders that add the company/branch filter replace the shared
 * sqlEmpresaRevendaResult, whose Parameter set then receives every other bind value before the
 * query runs. The rows are sorted in memory, and a control-break pass totals them per group with
 * per-ramo columns and share values.
 */
namespace MelveLin.CRM.Modulos
{
    using MelveLin.DTO.Models.CRM;
    using MelveLin.ExceptionManager;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.Utils.Model;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Dynamic;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Classe principal de CacMovimentoMarketShareModulo
    /// </summary>
    public class CacMovimentoMarketShareModulo : BaseModulo
    {
        /// <summary>
        /// Comma-joined codes of every selected ramo de atividade, or "-1" when none is selected.
        /// InicializaConsultaMovimento sets it, and it is bound as listaTodosRamosAtividades so
        /// SemRamo can test "not in" against all chosen codes at once.
        /// </summary>
        private string? todosRamosAtividade;
        /// <summary>
        /// Comma-joined codes of every selected profession, or "-1" when none is selected. It is
        /// bound as listaTodasProfissoes for the SemRamo test of individual customers.
        /// </summary>
        private string? todasProfissoes;
        /// <summary>
        /// Holds the SQL condition and parameter set from the last company/branch filter built.
        /// Each call of RetornaSqlSelRegistroEmpresasRevendas replaces it, so its Parameter set
        /// receives the remaining bind values only after the whole SQL text has been assembled.
        /// </summary>
        private SqlEmpresaRevendaResult sqlEmpresaRevendaResult = new();
        /// <summary>
        /// Marks that at least one origin SELECT has already been written, so the next origin
        /// branch is prefixed with union. The NaoParticipou branches assign sql instead of
        /// appending because they are always written first.
        /// </summary>
        private bool sqlPreenchido = false;
        /// <summary>
        /// Select head for the realized-sales origin. Total adds 1 for TTR.TIPO 'S' and -1 for any
        /// other type, so 3 'S' rows and 1 'E' row in a group give 2. It ends without a comma,
        /// which RetornaSqlModelo7 adds before the ramo columns.
        /// </summary>
        private const string RetornaSqlVendaRealizada1 = " select FMC.EMPRESA_ORIGEM Empresa, \r\n                             FMC.REVENDA_ORIGEM Revenda,\r\n                             FMC.Cliente,\r\n                             VFA.Familia,\r\n                             cast(REV.NOME_FANTASIA as varchar(70)) Concorrente,\r\n                             sum(case when TTR.TIPO = 'S' then 1 else -1 end) Total ";
        /// <summary>
        /// Select head for the direct-sale origin, where Total counts vehicles per group. Like the
        /// realized-sales head it ends without a comma, and RetornaSqlModelo8 supplies it.
        /// </summary>
        private const string RetornaSqlVendaDireta1 = "select VEI.Empresa, \r\n                                                       VEI.REVENDA_ORIGEM Revenda,\r\n                                                       CCO.Cliente,\r\n                                                       VFA.Familia,\r\n                                                       cast(REV.NOME_FANTASIA as varchar(70)) Concorrente,\r\n                                                       count(VEI.VEICULO) Total ";
        /// <summary>
        /// Tail of the FROM list for the NaoParticipou origin. It starts with a table name, so it
        /// must follow a comma. FCO is the competitor and FCL the customer of the movement, and
        /// callers continue its where clause with and-conditions.
        /// </summary>
        private const string RetornaSqlNaoParticipou2 = @"       FAT_CLIENTE FCO, 
                                                         FAT_CLIENTE FCL left outer join FAT_PESSOA_JURIDICA FPJ on FCL.CLIENTE = FPJ.CLIENTE 
                                                                         left outer join FAT_PESSOA_FISICA FPF on FCL.CLIENTE = FPF.CLIENTE 
                                                   where CMS.CLIENTE = FCL.CLIENTE
                                                     and CMS.CONCORRENTE = FCO.CLIENTE ";
        /// <summary>
        /// Select head for lost sales that have no interest rows. Familia is the constant 0 and
        /// Total the constant 1 per group, since there is no model or quantity to read.
        /// </summary>
        private const string RetornaSqlVendasPerdidasSemInteresse1 = " select CCO.Empresa,\r\n                                                                       CCO.Revenda,\r\n                                                                       CCO.Cliente,\r\n                                                                       0 Familia,\r\n                                                                       FCO.NOME Concorrente,\r\n                                                                       1 Total ";
        /// <summary>
        /// Select head for the NaoParticipou origin. Unlike the heads above it ends with a comma,
        /// so the caller places the ramo columns right after it.
        /// </summary>
        private const string RetornaSqlNaoParticipou1 = " select CMS.Empresa, CMS.Revenda, CMS.Cliente, VFA.Familia, FCO.NOME Concorrente, sum(CMS.QUANTIDADE) Total, ";
        /// <summary>
        /// Select head for lost sales, summing the intended quantity of the interest rows. It also
        /// ends with a comma, so the ramo columns follow directly.
        /// </summary>
        private const string RetornaSqlVendaPerdida1 = " select CCO.Empresa,\r\n                                                         CCO.Revenda,\r\n                                                         CCO.Cliente,\r\n                                                         VFA.Familia,\r\n                                                         FCO.NOME Concorrente,\r\n                                                         sum(CIN.QTD_PRETENDIDA) Total, ";
        /// <summary>
        /// FROM clause shared by the lost-sale branches of the market summary. It joins the contact
        /// to its providencia rows, the competitor recorded on the providencia, and the customer
        /// with legal-entity and individual data for the ramo and profession columns. The market
        /// lost-sale branch appends more joins after it, so it ends before any where.
        /// </summary>
        private const string RetornaSqlVendasPerdidasSemInteresse3 = @" from CAC_CONTATO CCO inner join CAC_PROVIDENCIA CPR on (CPR.EMPRESA = CCO.EMPRESA and CPR.REVENDA = CCO.REVENDA and CPR.CONTATO = CCO.CONTATO)
                                                                                     left outer join FAT_CLIENTE FCO on (FCO.CLIENTE = CPR.CONCORRENTE)
                                                                                     left outer join FAT_CLIENTE FCL on (FCL.CLIENTE = CCO.CLIENTE)
                                                                                     left outer join FAT_PESSOA_JURIDICA FPJ on (FCL.CLIENTE = FPJ.CLIENTE)
                                                                                     left outer join FAT_PESSOA_FISICA FPF on (FCL.CLIENTE = FPF.CLIENTE) ";
        public CacMovimentoMarketShareModulo()
            : this(null)
        {
        }

        /// <summary>
        /// The context passed here is what every query and command below uses through DbContext.
        /// </summary>
        public CacMovimentoMarketShareModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Lists every movement of one company and branch. The column aliases match the model
        /// property names so the mapper can fill them, and the anonymous object supplies :empresa
        /// and :revenda by name.
        /// </summary>
        public List<CacMovimentoMarketShareModel> ObterListaCacMovimentoMarketShare(int empresa, int revenda, IDbTransaction? transaction = null)
        {
            string sql = @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   LANCAMENTO Lancamento,
                                   DTA_LANCAMENTO DtaLancamento,
                                   CLIENTE Cliente,
                                   CONCORRENTE Concorrente,
                                   QUANTIDADE Quantidade,
                                   VALOR Valor,
                                   MOTIVO Motivo,
                                   REGIAO Regiao,
                                   VENDEDOR Vendedor,
                                   MODELO Modelo
					          from CAC_MOVIMENTO_MARKET_SHARE
                             where EMPRESA = :empresa
                               and REVENDA = :revenda ";

            return DbContext.ObterLista<CacMovimentoMarketShareModel>(sql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Fetches one movement by its three-part key. identificadorRegistro is bound directly, so
        /// its Empresa, Revenda and Lancamento properties supply the three parameters.
        /// </summary>
        public CacMovimentoMarketShareModel? ObterRegistroCacMovimentoMarketShare(CacMovimentoMarketShareBaseModel identificadorRegistro, IDbTransaction? transaction = null)
        {
            string sql = @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   LANCAMENTO Lancamento,
                                   DTA_LANCAMENTO DtaLancamento,
                                   CLIENTE Cliente,
                                   CONCORRENTE Concorrente,
                                   QUANTIDADE Quantidade,
                                   VALOR Valor,
                                   MOTIVO Motivo,
                                   REGIAO Regiao,
                                   VENDEDOR Vendedor,
                                   MODELO Modelo
                              from CAC_MOVIMENTO_MARKET_SHARE 
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and LANCAMENTO = :Lancamento ";

            return DbContext.Obter<CacMovimentoMarketShareModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The next launch number is the largest LANCAMENTO in the whole table plus one, across all
        /// companies and branches. coalesce makes an empty table start at 1, and a table whose
        /// maximum is 41 yields 42.
        /// </summary>
        public int BuscarProximoLancamentoCacMovimentoMarketShare(IDbTransaction? transaction = null)
        {
            return DbContext.ExecuteScalar<int>(@"select coalesce(MAX(LANCAMENTO), 0) + 1 from CAC_MOVIMENTO_MARKET_SHARE", null, transaction);
        }

        /// <summary>
        /// Inserts one movement, binding every column from the same-named property of registro.
        /// Lancamento is taken from registro as is, so it must already hold the key, for example
        /// one from BuscarProximoLancamentoCacMovimentoMarketShare.
        /// </summary>
        public string CriarRegistroCacMovimentoMarketShare(CacMovimentoMarketShareModel registro, IDbTransaction? transaction = null)
        {
            string sql = @" insert into CAC_MOVIMENTO_MARKET_SHARE ( EMPRESA,
                                                                     REVENDA,
                                                                     LANCAMENTO,
                                                                     DTA_LANCAMENTO,
                                                                     CLIENTE,
                                                                     CONCORRENTE,
                                                                     QUANTIDADE,
                                                                     VALOR,
                                                                     MOTIVO,
                                                                     REGIAO,
                                                                     VENDEDOR,
                                                                     MODELO)
                                                            values (:Empresa,
                                                                    :Revenda,
                                                                    :Lancamento,
                                                                    :DtaLancamento,
                                                                    :Cliente,
                                                                    :Concorrente,
                                                                    :Quantidade,
                                                                    :Valor,
                                                                    :Motivo,
                                                                    :Regiao,
                                                                    :Vendedor,
                                                                    :Modelo) ";

            // Zero affected rows is reported with status 412. There is no try/catch here, so
            // exceptions from Execute propagate to the caller.
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            throw new BeltaroException("Nenhum registro foi gravado!", statusCode: 412);
        }

        /// <summary>
        /// Updates a movement located by its original key. The SET list also rewrites EMPRESA,
        /// REVENDA and LANCAMENTO, so a record can move to a new key. The combined update model
        /// must expose the new values and OriginalEmpresa, OriginalRevenda and OriginalLancamento.
        /// </summary>
        public string AlterarRegistroCacMovimentoMarketShare(CacMovimentoMarketShareModel registro, CacMovimentoMarketShareBaseModel identificadorRegistro, IDbTransaction? transaction = null)
        {
            string sql = @" update CAC_MOVIMENTO_MARKET_SHARE SET EMPRESA = :Empresa,
                                                                  REVENDA = :Revenda,
                                                                  LANCAMENTO = :Lancamento,
                                                                  DTA_LANCAMENTO = :DtaLancamento,
                                                                  CLIENTE = :Cliente,
                                                                  CONCORRENTE = :Concorrente,
                                                                  QUANTIDADE = :Quantidade,
                                                                  VALOR = :Valor,
                                                                  MOTIVO = :Motivo,
                                                                  REGIAO = :Regiao,
                                                                  VENDEDOR = :Vendedor,
                                                                  MODELO = :Modelo
                                                            where EMPRESA = :OriginalEmpresa
                                                              and REVENDA = :OriginalRevenda
                                                              and LANCAMENTO = :OriginalLancamento ";

            try
            {
                if (DbContext.Execute(sql, new CacMovimentoMarketShareUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso!";
                }
                throw new BeltaroException("Nenhum registro foi atualizado!", statusCode: 412);
            }
            catch (Exception ex)
            {
                // Any exception from the try block, including the 412 raised for zero rows, is
                // rewrapped here. The new message adds the table name, a hint about locks or
                // foreign keys, and the full text of the inner exception.
                throw new BeltaroException(ex, $"Erro ao atualizar registro na tabela 'CAC_MOVIMENTO_MARKET_SHARE'!  Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), ex.Message);
            }
        }

        /// <summary>
        /// Deletes by the three key values, which are wrapped in a model only so the named
        /// parameters bind. The success message carries the count, for example "1 registro(s)
        /// excluído(s) com sucesso!".
        /// </summary>
        public string ExcluirRegistroCacMovimentoMarketShare(int empresa, int revenda, int lancamento, IDbTransaction? transaction = null)
        {
            string sql = @" delete from CAC_MOVIMENTO_MARKET_SHARE
                                  where EMPRESA = :Empresa
                                    and REVENDA = :Revenda
                                    and LANCAMENTO = :Lancamento ";

            try
            {
                int linhasaExcluidas = DbContext.Execute(sql, new CacMovimentoMarketShareModel { Empresa = empresa, Revenda = revenda, Lancamento = lancamento }, transaction);

                if (linhasaExcluidas > 0)
                {
                    return linhasaExcluidas.ToString() + " registro(s) excluído(s) com sucesso!";
                }
                throw new BeltaroException("Nenhum registro foi excluído!", statusCode: 412);
            }
            catch (Exception ex)
            {
                // As in the update, the zero-row exception raised above is also caught here and
                // rewrapped with the inner exception text.
                throw new BeltaroException(ex, $"Erro ao excluir registro na tabela 'CAC_MOVIMENTO_MARKET_SHARE'!  " + ex.ToString(), ex.Message);
            }
        }

        /// <summary>
        /// Builds the eight Ramo columns plus SemRamo for a summary SELECT. A row counts in RamoN
        /// when the customer is a legal entity ('J') whose activity is in listaRamosAtividadesN, or
        /// an individual ('F') whose profession is in listaProfissoesN. It then contributes
        /// retornoThen, which callers pass as a column such as CMS.QUANTIDADE or the literal 1. A
        /// customer with any other FISJUR value adds 0 to every column.
        /// </summary>
        public string RetornaSqlRamosProfissoesTipo1(string retornoThen)
        {
            // retornoThen is pasted into the SQL text, not bound, so it must be a valid
            // expression. SemRamo catches customers whose code is null or outside every selected
            // list, and a code placed in two positions is counted in both columns. Example with
            // CMS.QUANTIDADE: a 'J' customer with activity 7, where only position 2 lists 7,9,
            // adds its quantity to Ramo2 and not to SemRamo.
            string sqlRamosProfissoes = $@" sum(case when FCL.FISJUR = 'J' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades1 then {retornoThen}
                                                when FCL.FISJUR = 'F' and FPF.PROFISSAO      in :listaProfissoes1      then {retornoThen}
                                                else 0
                                            end
                                          ) Ramo1,
                                       sum(case when FCL.FISJUR = 'J' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades2 then {retornoThen}
                                                when FCL.FISJUR = 'F' and FPF.PROFISSAO      in :listaProfissoes2      then {retornoThen}
                                                else 0
                                            end
                                          ) Ramo2,
                                       sum(case when FCL.FISJUR = 'J' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades3 then {retornoThen}
                                                when FCL.FISJUR = 'F' and FPF.PROFISSAO      in :listaProfissoes3      then {retornoThen}
                                                else 0
                                            end
                                          ) Ramo3,
                                       sum(case when FCL.FISJUR = 'J' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades4 then {retornoThen}
                                                when FCL.FISJUR = 'F' and FPF.PROFISSAO      in :listaProfissoes4      then {retornoThen}
                                                else 0
                                            end
                                          ) Ramo4,
                                       sum(case when FCL.FISJUR = 'J' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades5 then {retornoThen}
                                                when FCL.FISJUR = 'F' and FPF.PROFISSAO      in :listaProfissoes5      then {retornoThen}
                                                else 0
                                            end
                                          ) Ramo5,
                                       sum(case when FCL.FISJUR = 'J' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades6 then {retornoThen}
                                                when FCL.FISJUR = 'F' and FPF.PROFISSAO      in :listaProfissoes6      then {retornoThen}
                                                else 0
                                            end
                                          ) Ramo6,
                                       sum(case when FCL.FISJUR = 'J' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades7 then {retornoThen}
                                                when FCL.FISJUR = 'F' and FPF.PROFISSAO      in :listaProfissoes7      then {retornoThen}
                                                else 0
                                            end
                                          ) Ramo7,
                                       sum(case when FCL.FISJUR = 'J' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades8 then {retornoThen}
                                                when FCL.FISJUR = 'F' and FPF.PROFISSAO      in :listaProfissoes8      then {retornoThen}
                                                else 0
                                            end
                                          ) Ramo8,
                                       sum(case when (FCL.FISJUR = 'J') and ((FPJ.RAMO_ATIVIDADE is null) or (FPJ.RAMO_ATIVIDADE not in :listaTodosRamosAtividades)) then {retornoThen}
                                                when (FCL.FISJUR = 'F') and ((FPF.PROFISSAO is null) or (FPF.PROFISSAO           not in :listaTodasProfissoes))      then {retornoThen}
                                                else 0
                                           end
                                          ) SemRamo ";
            return sqlRamosProfissoes;
        }

        /// <summary>
        /// Builds the same eight Ramo columns and SemRamo as the type 1 builder, but each row adds
        /// +1 when TTR.TIPO is 'S' and -1 when it is 'E'. Rows of any other type add 0. The SELECT
        /// it goes into must have the transaction type table as TTR in its FROM, which here is the
        /// realized-sales origin.
        /// </summary>
        public string RetornaSqlRamosProfissoesTipo2()
        {
            // Example: for a customer in listaRamosAtividades1, two 'S' rows and one 'E' row give
            // Ramo1 = 1 + 1 - 1 = 1.
            string sqlRamosProfissoes = @" sum(case when FCL.FISJUR = 'J' and TTR.TIPO = 'S' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades1 then 1
                                                when FCL.FISJUR = 'J' and TTR.TIPO = 'E' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades1 then -1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'S' and FPF.PROFISSAO      in :listaProfissoes1      then 1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'E' and FPF.PROFISSAO      in :listaProfissoes1      then -1
                                                else 0
                                           end
                                           ) Ramo1,
                                       sum(case when FCL.FISJUR = 'J' and TTR.TIPO = 'S' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades2 then 1
                                                when FCL.FISJUR = 'J' and TTR.TIPO = 'E' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades2 then -1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'S' and FPF.PROFISSAO      in :listaProfissoes2      then 1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'E' and FPF.PROFISSAO      in :listaProfissoes2      then -1
                                                else 0
                                           end
                                           ) Ramo2,
                                       sum(case when FCL.FISJUR = 'J' and TTR.TIPO = 'S' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades3 then 1
                                                when FCL.FISJUR = 'J' and TTR.TIPO = 'E' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades3 then -1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'S' and FPF.PROFISSAO      in :listaProfissoes3      then 1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'E' and FPF.PROFISSAO      in :listaProfissoes3      then -1
                                                else 0
                                           end
                                           ) Ramo3,
                                       sum(case when FCL.FISJUR = 'J' and TTR.TIPO = 'S' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades4 then 1
                                                when FCL.FISJUR = 'J' and TTR.TIPO = 'E' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades4 then -1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'S' and FPF.PROFISSAO      in :listaProfissoes4      then 1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'E' and FPF.PROFISSAO      in :listaProfissoes4      then -1
                                                else 0
                                           end
                                           ) Ramo4,
                                       sum(case when FCL.FISJUR = 'J' and TTR.TIPO = 'S' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades5 then 1
                                                when FCL.FISJUR = 'J' and TTR.TIPO = 'E' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades5 then -1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'S' and FPF.PROFISSAO      in :listaProfissoes5      then 1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'E' and FPF.PROFISSAO      in :listaProfissoes5      then -1
                                                else 0
                                           end
                                           ) Ramo5,
                                       sum(case when FCL.FISJUR = 'J' and TTR.TIPO = 'S' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades6 then 1
                                                when FCL.FISJUR = 'J' and TTR.TIPO = 'E' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades6 then -1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'S' and FPF.PROFISSAO      in :listaProfissoes6      then 1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'E' and FPF.PROFISSAO      in :listaProfissoes6      then -1
                                                else 0
                                           end
                                           ) Ramo6,
                                       sum(case when FCL.FISJUR = 'J' and TTR.TIPO = 'S' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades7 then 1
                                                when FCL.FISJUR = 'J' and TTR.TIPO = 'E' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades7 then -1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'S' and FPF.PROFISSAO      in :listaProfissoes7      then 1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'E' and FPF.PROFISSAO      in :listaProfissoes7      then -1
                                                else 0
                                           end
                                           ) Ramo7,
                                       sum(case when FCL.FISJUR = 'J' and TTR.TIPO = 'S' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades8 then 1
                                                when FCL.FISJUR = 'J' and TTR.TIPO = 'E' and FPJ.RAMO_ATIVIDADE in :listaRamosAtividades8 then -1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'S' and FPF.PROFISSAO      in :listaProfissoes8      then 1
                                                when FCL.FISJUR = 'F' and TTR.TIPO = 'E' and FPF.PROFISSAO      in :listaProfissoes8      then -1
                                                else 0
                                           end
                                           ) Ramo8,
                                       sum(case when (FCL.FISJUR = 'J') and (TTR.TIPO = 'S') and ((FPJ.RAMO_ATIVIDADE is null) or (FPJ.RAMO_ATIVIDADE not in :listaTodosRamosAtividades)) then 1
                                                when (FCL.FISJUR = 'J') and (TTR.TIPO = 'E') and ((FPJ.RAMO_ATIVIDADE is null) or (FPJ.RAMO_ATIVIDADE not in :listaTodosRamosAtividades)) then -1
                                                when (FCL.FISJUR = 'F') and (TTR.TIPO = 'S') and ((FPF.PROFISSAO is null) or (FPF.PROFISSAO           not in :listaTodasProfissoes)) then 1
                                                when (FCL.FISJUR = 'F') and (TTR.TIPO = 'E') and ((FPF.PROFISSAO is null) or (FPF.PROFISSAO           not in :listaTodasProfissoes)) then -1
                                                else 0
                                           end
                                           ) SemRamo ";
            return sqlRamosProfissoes;
        }

        /// <summary>
        /// Searches movements of one company and branch for the maintenance screen, adding one
        /// condition per filled filter. Customer and competitor names match by prefix. At least one
        /// optional filter is required, and an empty result is raised as an exception, so a
        /// returned list always has items.
        /// </summary>
        public List<CacMovimentoMarketShareManutencaoMovimentoResponse> ObterConsultaCacMovimentoMarketShare(CacMovimentoMarketShareManutencaoMovimentoRequest request)
        {
            // FCL and FCC are the same customer table joined twice, once for the customer and once
            // for the competitor. The region and model descriptions come from scalar subqueries,
            // so a missing entry leaves the description null.
            string sql = @" select CMS.Empresa,
                                    CMS.Revenda,
                                    CMS.Lancamento,
                                    CMS.DTA_LANCAMENTO DtaLancamento,
                                    CMS.Quantidade,
                                    CMS.Valor,
                                    FCL.NOME DesCliente,
                                    FCC.NOME DesConcorrente,
                                    FCL.MUNICIPIO_ENTREGA MunicipioEntrega,
                                    (select DES_REGIAO from FAT_REGIAO where FCL.REGIAO = REGIAO) DesRegiao,
                                    (select DES_MODELO from VEI_MODELO where CMS.EMPRESA = EMPRESA and CMS.MODELO = MODELO) DesModelo
                               from CAC_MOVIMENTO_MARKET_SHARE CMS,
                                    FAT_CLIENTE FCL,
                                    FAT_CLIENTE FCC
                              where CMS.EMPRESA = :Empresa
                                and CMS.REVENDA = :Revenda
                                and CMS.CLIENTE = FCL.CLIENTE
                                and CMS.CONCORRENTE = FCC.CLIENTE ";

            // Optional conditions are collected separately so that an empty builder shows that no
            // filter was filled.
            StringBuilder sqlAppend = new();
            if (request.CodCliente != null)
            {
                sqlAppend.Append(" and CMS.CLIENTE = :CodCliente ");
            }
            if (!string.IsNullOrEmpty(request.NomeCliente))
            {
                // The request object itself is changed: the name gains a trailing % so the like
                // matches names starting with it, and "SILVA" becomes "SILVA%".
                request.NomeCliente = request.NomeCliente + "%";
                sqlAppend.Append(" and FCL.NOME like :NomeCliente ");
            }
            if (request.CodConcorrente != null)
            {
                sqlAppend.Append(" and CMS.CONCORRENTE = :CodConcorrente ");
            }
            if (!string.IsNullOrEmpty(request.NomeConcorrente))
            {
                request.NomeConcorrente = request.NomeConcorrente + "%";
                sqlAppend.Append(" and FCC.NOME like :NomeConcorrente ");
            }
            // The period applies only when both dates are present. A single date is ignored, and
            // if it is the only filter the request is rejected below.
            if (request.DataInicialLancamento.HasValue && request.DataFinalLancamento.HasValue)
            {
                sqlAppend.Append(" and CMS.DTA_LANCAMENTO between :DataInicialLancamento and :DataFinalLancamento ");
            }
            // The model selection is a comma-separated string that is split into a list for
            // :ListaModelo.
            if (!string.IsNullOrEmpty(request.SelRegistroModelo))
            {
                sqlAppend.Append(" and CMS.MODELO in :ListaModelo ");
            }
            // Empresa and Revenda are always applied, so this check covers the optional filters
            // only.
            if (sqlAppend.Length == 0)
            {
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", statusCode: 412);
            }
            sql += sqlAppend.ToString();

            // Every parameter is passed even when its condition was not appended. A missing date
            // becomes the default DateTime through GetValueOrDefault before PrimeiraHora, and the
            // model list is null when no model was chosen.
            var movimentos = DbContext.ObterLista<CacMovimentoMarketShareManutencaoMovimentoResponse>(sql, new
            {
                request.Empresa,
                request.Revenda,
                CodCliente = request.CodCliente ?? null,
                request.NomeCliente,
                CodConcorrente = request.CodConcorrente ?? null,
                request.NomeConcorrente,
                DataInicialLancamento = request.DataInicialLancamento.GetValueOrDefault().PrimeiraHora(),
                DataFinalLancamento = request.DataFinalLancamento.GetValueOrDefault().PrimeiraHora(),
                ListaModelo = request.SelRegistroModelo?.Split(',')
            });
            if (movimentos.Count == 0)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", statusCode: 412);
            }
            return movimentos;
        }

        /// <summary>
        /// Sets every empty or null property of the ramo and profession selections to "-1". Each
        /// position then always has a value to split into its bind list, and RetornaTodosRotulos
        /// and RetornarInfoVisibilidade treat it as unselected. The cast requires every property of
        /// both objects to be a string.
        /// </summary>
        public void PreencheRamosProfissoesValorPadrao(CacMovimentoMarketShareConsultaParametros parametros)
        {
            foreach (PropertyInfo propTipoParametro in parametros.SelRegistrosRamosAtividades.GetType().GetProperties())
            {
                if (string.IsNullOrEmpty((string?)propTipoParametro.GetValue(parametros.SelRegistrosRamosAtividades)))
                {
                    propTipoParametro.SetValue(parametros.SelRegistrosRamosAtividades, "-1");
                }
            }

            foreach (PropertyInfo propTipoParametro in parametros.SelRegistrosProfissoes.GetType().GetProperties())
            {
                if (string.IsNullOrEmpty((string?)propTipoParametro.GetValue(parametros.SelRegistrosProfissoes)))
                {
                    propTipoParametro.SetValue(parametros.SelRegistrosProfissoes, "-1");
                }
            }
        }

        /// <summary>
        /// Joins the selected codes of all positions into one comma-separated string, skipping
        /// positions equal to "-1", and returns "-1" if none remain. Example: positions "10,11",
        /// "-1" and "20" build ",10,11,20", which [1..] cuts to "10,11,20". A null position would
        /// be appended as an empty entry, so PreencheRamosProfissoesValorPadrao runs first.
        /// </summary>
        public string RetornaTodosRotulos(CacMovimentoMarketShareConsultaParametrosRotulos rotulos)
        {
            StringBuilder resp = new();
            foreach (PropertyInfo propTipoParametro in rotulos.GetType().GetProperties())
            {
                string valor = ((string?)propTipoParametro.GetValue(rotulos)) !;
                if (valor != "-1")
                {
                    resp.Append("," + valor);
                }
            }

            if (resp.Length > 0)
            {
                return resp.ToString()[1..];
            }

            return "-1";
        }

        /// <summary>
        /// Market summary per competitor. After InicializaConsultaMovimento, it appends one grouped
        /// SELECT per enabled origin: not participated, realized sale, direct sale, lost sale and
        /// lost sale without interest. Each produces Empresa, Revenda, Cliente, Familia,
        /// Concorrente, Total, Ramo1 to Ramo8, SemRamo and Marca in that order so union can join
        /// them. It then binds the parameters, sorts by competitor and totals.
        /// </summary>
        public List<CacMovimentoMarketShareConsultaMovimentoResumoMercadoResponse> ConsultarResumoMercado(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string sql = "";
            // Must run before any SQL is built: it validates the request and fills the placeholder
            // values that the ramo lists and the all-codes strings depend on.
            this.InicializaConsultaMovimento(request);

            // NaoParticipou reads the market-share movements themselves, adding each movement's
            // quantity to the ramo columns. Model and family are left-joined, so movements without
            // a model still count, with null Familia and Marca.
            if (request.OrigemInformacoes.NaoParticipou == 'S')
            {
                sql = @$" {RetornaSqlNaoParticipou1}
                                 {RetornaSqlRamosProfissoesTipo1("CMS.QUANTIDADE")},
                                 VFA.Marca
                            from CAC_MOVIMENTO_MARKET_SHARE CMS left outer join FAT_VENDEDOR FVE  on FVE.EMPRESA = CMS.EMPRESA and FVE.REVENDA = CMS.REVENDA and FVE.VENDEDOR = CMS.VENDEDOR
                                                                left outer join VEI_MODELO VMO    on VMO.EMPRESA = CMS.EMPRESA and VMO.MODELO = CMS.MODELO
                                                                left outer join VEI_FAMILIA VFA   on VFA.EMPRESA = VMO.EMPRESA and VFA.FAMILIA = VMO.FAMILIA,
                                 {RetornaSqlNaoParticipou2} ";
                // Adds the company/branch, brand, family, date and seller filters on the CMS
                // columns; this also replaces sqlEmpresaRevendaResult.
                sql += this.RetornaSqlModelo6(request);
                sql += " group by CMS.EMPRESA, CMS.REVENDA, CMS.CLIENTE, VFA.MARCA, VFA.FAMILIA, FCO.NOME ";
                sqlPreenchido = true;
            }
            if (request.OrigemInformacoes.VendaRealizada == 'S')
            {
                // Realized sales use the signed ramo columns and the FROM/WHERE from
                // RetornaSqlVendaRealizada2. The interpolated prefix is union only when an earlier
                // branch already wrote a SELECT.
                sql += $" {(sqlPreenchido ? " union " : "")}\r\n                           {this.RetornaSqlModelo7()},\r\n                           VFA.Marca\r\n                           {this.RetornaSqlVendaRealizada2(request)} ";
                sql += " group by FMC.EMPRESA_ORIGEM, FMC.REVENDA_ORIGEM, FMC.CLIENTE, VFA.MARCA, VFA.FAMILIA, REV.NOME_FANTASIA ";
                sqlPreenchido = true;
            }
            if (request.OrigemInformacoes.VendaDireta == 'S')
            {
                // Direct sales count one per vehicle in every ramo column.
                sql += $" {(sqlPreenchido ? " union " : "")}\r\n                           {this.RetornaSqlModelo8()},\r\n                                  VFA.Marca\r\n                           {this.RetornaSqlVendaDireta2(request)} ";
                sql += " group by VEI.EMPRESA, VEI.REVENDA_ORIGEM, CCO.CLIENTE, VFA.MARCA, VFA.FAMILIA, REV.NOME_FANTASIA ";
                sqlPreenchido = true;
            }
            if (request.OrigemInformacoes.VendaPerdida == 'S')
            {
                // Lost sales reuse the shared lost-sale FROM and add the interest, model and
                // family joins before the WHERE from RetornaSqlVendaPerdida2, so each interest row
                // contributes its intended quantity.
                sql += $" {(sqlPreenchido ? " union " : "")}\r\n                           {RetornaSqlVendaPerdida1}\r\n                           {RetornaSqlRamosProfissoesTipo1("CIN.QTD_PRETENDIDA")},\r\n                           VFA.Marca\r\n                           {RetornaSqlVendasPerdidasSemInteresse3}\r\n                                                  inner join CAC_INTERESSE CIN on (CIN.EMPRESA = CCO.EMPRESA) and (CIN.REVENDA = CCO.REVENDA) and (CIN.CONTATO = CCO.CONTATO)\r\n                                                  left outer join VEI_MODELO VMO on (VMO.EMPRESA = CIN.EMPRESA) and (VMO.MODELO = CIN.MODELO)\r\n                                                  left outer join VEI_FAMILIA VFA on (VFA.EMPRESA = VMO.EMPRESA) and (VFA.FAMILIA = VMO.FAMILIA )\r\n                           {this.RetornaSqlVendaPerdida2(request)} ";
                sql += " group by CCO.EMPRESA, CCO.REVENDA, CCO.CLIENTE, VFA.MARCA, VFA.FAMILIA, FCO.NOME ";
                sqlPreenchido = true;
            }
            if (request.ConsiderarVendasPerdidasSemInteresse == 'S')
            {
                // Lost sales without any interest row get the fixed Marca 'Sem Interesse' and
                // count 1 per row in the ramo columns. This branch is controlled by a request flag
                // outside OrigemInformacoes and is always the last one written.
                sql += $" {(sqlPreenchido ? " union " : "")}\r\n                           {RetornaSqlVendasPerdidasSemInteresse1},\r\n                                  {RetornaSqlRamosProfissoesTipo1("1")},\r\n                                  'Sem Interesse' Marca\r\n                             {RetornaSqlVendasPerdidasSemInteresse3}\r\n                           {this.RetornaSqlVendasPerdidasSemInteresse2(request)} ";
                // Grouping leaves out family and brand because this branch has no family join and
                // a constant Marca.
                sql += " group by CCO.EMPRESA, CCO.REVENDA, CCO.CLIENTE, FCO.NOME ";
            }

            // Parameters are added only now, after every builder that replaces
            // sqlEmpresaRevendaResult has run, so they land in the set that is passed to the
            // query.
            ConsultarResumoAdicionarParametrosSql(sqlEmpresaRevendaResult, request, todosRamosAtividade, todasProfissoes);

            var resumoMercado = DbContext.ObterLista<CacMovimentoMarketShareConsultaMovimentoResumoMercadoModel>(sql, sqlEmpresaRevendaResult.Parameter);
            // The union has no order by, so this in-memory sort by competitor lets the totaling
            // pass group rows by comparing each one with the current group.
            resumoMercado = resumoMercado.OrderBy(item => item.Concorrente).ToList();
            return TotalizarItensResumoMercado(request, resumoMercado);
        }

        /// <summary>
        /// Order matters here. Validation checks that some ramo position was filled before empty
        /// positions become "-1", which would otherwise make the check always pass. The all-codes
        /// strings are built last, from the filled values.
        /// </summary>
        private void InicializaConsultaMovimento(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            ValidarParametrosRequest(request);
            PreencheRamosProfissoesValorPadrao(request.Parametros);
            todosRamosAtividade = RetornaTodosRotulos(request.Parametros.SelRegistrosRamosAtividades);
            todasProfissoes = RetornaTodosRotulos(request.Parametros.SelRegistrosProfissoes);
        }

        /// <summary>
        /// Control-break totaling over rows already sorted by competitor. The grand total of all
        /// rows is summed first so each group's share can use it. Consecutive rows with the same
        /// competitor then merge into one response whose ramo columns and Total accumulate, and a
        /// closing Total row collects every row. Example: rows A 3, A 2, B 5 give totalGeral 10,
        /// group A with 5, group B with 5, and a Total row of 10 with the fixed 100 and "100%".
        /// </summary>
        private static List<CacMovimentoMarketShareConsultaMovimentoResumoMercadoResponse> TotalizarItensResumoMercado(CacMovimentoMarketShareConsultaMovimentoRequest request, List<CacMovimentoMarketShareConsultaMovimentoResumoMercadoModel> items)
        {
            List<CacMovimentoMarketShareConsultaMovimentoResumoMercadoResponse> ret = new();
            decimal totalGeral = 0;

            // An empty list returns an empty result, which also keeps the items[0] access below
            // from failing.
            if (items.Count == 0)
            {
                return ret;
            }

            // Obtenho primeiro o total geral de todos os itens, para calculo do mks-share
            items.ForEach
            (
                item =>
                {
                    // Total must not be null here; .Value throws on a row without a total.
                    totalGeral += item.Total!.Value;
                }
            );

            // The first group is opened from the first row. Each row's competitor is compared with
            // responseItem.Empresa to decide whether it continues that group.
            CacMovimentoMarketShareConsultaMovimentoResumoMercadoResponse responseItem = new(items[0].Concorrente!);
            CacMovimentoMarketShareConsultaMovimentoResumoMercadoResponse responseItemTotalGeral = new("Total");

            foreach (CacMovimentoMarketShareConsultaMovimentoResumoMercadoModel item in items)
            {
                if (item.Concorrente == responseItem.Empresa)
                {
                    // Each row updates both the group's columns and the Total row's columns in one
                    // call.
                    TotalizarRamosAtividadesDuplo(request, item, responseItem.Colunas, responseItemTotalGeral.Colunas);

                    // Convert.ToInt32 rounds a decimal total to the nearest integer, with halves
                    // going to the even value, so 2.5 adds 2.
                    responseItem.Total += Convert.ToInt32(item.Total);
                    responseItemTotalGeral.Total += Convert.ToInt32(item.Total);
                }
                else
                {
                    // On a competitor change, the finished group gets its share from its own total
                    // and the grand total and is stored. A new group then starts from the current
                    // row.
                    responseItem.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItem.Total, totalGeral);
                    ret.Add(responseItem);

                    responseItem = new(item.Concorrente!);
                    TotalizarRamosAtividadesDuplo(request, item, responseItem.Colunas, responseItemTotalGeral.Colunas);

                    responseItem.Total += Convert.ToInt32(item.Total);
                    responseItemTotalGeral.Total += Convert.ToInt32(item.Total);
                }
            }
            // The loop never closes the last group, so it is finished here before the Total row is
            // appended at the end.
            responseItem.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItem.Total, totalGeral);
            ret.Add(responseItem);

            // The Total row's share is fixed rather than computed from the totals.
            responseItemTotalGeral.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(100, "100%");
            ret.Add(responseItemTotalGeral);

            return ret;
        }

        /// <summary>
        /// Adds one row's ramo values to two column sets at once. In the market and family
        /// summaries these are the group and the Total row; in the seller summary they are the
        /// seller and its detail line.
        /// </summary>
        private static void TotalizarRamosAtividadesDuplo(CacMovimentoMarketShareConsultaMovimentoRequest request, CacMovimentoMarketShareConsultaMovimentoResumoBaseModel model, CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos colunas, CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos colunasTotal)
        {
            TotalizarRamosAtividades(request, model, colunas);
            TotalizarRamosAtividades(request, model, colunasTotal);
        }

        /// <summary>
        /// Same control-break totaling as the market summary, but a group is a run of consecutive
        /// rows sharing family description, brand description and competitor. The caller's sort by
        /// those three keys makes such rows contiguous. The Total row is created with Empresa
        /// "Total" and gets the fixed share.
        /// </summary>
        private static List<CacMovimentoMarketShareConsultaMovimentoResumoFamiliaResponse> TotalizarItensResumoFamilia(CacMovimentoMarketShareConsultaMovimentoRequest request, List<CacMovimentoMarketShareConsultaMovimentoResumoFamiliaModel> items)
        {
            List<CacMovimentoMarketShareConsultaMovimentoResumoFamiliaResponse> ret = new();
            decimal totalGeral = 0;

            if (items.Count == 0)
            {
                return ret;
            }

            // Obtenho primeiro o total geral de todos os itens, para calculo do mks-share
            items.ForEach
            (
                item =>
                {
                    totalGeral += item.Total!.Value;
                }
            );

            CacMovimentoMarketShareConsultaMovimentoResumoFamiliaResponse responseItem = new(items[0].Concorrente!, items[0].DesFamilia!, items[0].DesMarca!);
            CacMovimentoMarketShareConsultaMovimentoResumoFamiliaResponse responseItemTotalGeral = new()
            {
                Empresa = "Total",
            };

            foreach (CacMovimentoMarketShareConsultaMovimentoResumoFamiliaModel item in items)
            {
                // All three keys must match. A change in any one closes the current group, so a
                // competitor that appears under two families yields two groups.
                if ((item.DesFamilia == responseItem.DesFamilia) && (item.DesMarca == responseItem.DesMarca) && (item.Concorrente == responseItem.Empresa))
                {
                    TotalizarRamosAtividadesDuplo(request, item, responseItem.Colunas, responseItemTotalGeral.Colunas);

                    responseItem.Total += Convert.ToInt32(item.Total);
                    responseItemTotalGeral.Total += Convert.ToInt32(item.Total);
                }
                else
                {
                    responseItem.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItem.Total, totalGeral);
                    ret.Add(responseItem);

                    responseItem = new(item.Concorrente!, item.DesFamilia!, item.DesMarca!);
                    TotalizarRamosAtividadesDuplo(request, item, responseItem.Colunas, responseItemTotalGeral.Colunas);

                    responseItem.Total += Convert.ToInt32(item.Total);
                    responseItemTotalGeral.Total += Convert.ToInt32(item.Total);
                }
            }
            responseItem.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItem.Total, totalGeral);
            ret.Add(responseItem);

            responseItemTotalGeral.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(100, "100%");
            ret.Add(responseItemTotalGeral);

            return ret;
        }

        /// <summary>
        /// Two-level totaling over rows sorted by seller, type and brand. Within a seller,
        /// consecutive rows with the same brand and type merge into a detail line, and a change of
        /// brand or type closes that line. A change of seller closes the line and the seller, whose
        /// Total is the sum of its detail totals. Every share uses the grand total of all rows, not
        /// the seller's total, and no Total row is added.
        /// </summary>
        private static List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponse> TotalizarItensResumoVendedor(CacMovimentoMarketShareConsultaMovimentoRequest request, List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorModel> items)
        {
            List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponse> ret = new();
            decimal totalGeral = 0;

            if (items.Count == 0)
            {
                return ret;
            }

            // Obtenho primeiro o total geral de todos os itens, para calculo do mks-share
            items.ForEach
            (
                item =>
                {
                    totalGeral += item.Total!.Value;
                }
            );

            CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponse responseItem = new($"{items[0].Vendedor} - {items[0].Nome}");
            // The current seller number is tracked separately. Rows must carry a seller, since
            // .Value throws on null.
            int vendedor = items[0].Vendedor!.Value;
            responseItem.Dados = new List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponseItem>();
            // The detail line is keyed by Tipo and NomeMarca; the loop compares the brand against
            // its Fabrica and the type against its Tipo.
            CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponseItem responseItemDados = new(items[0].Tipo, items[0].NomeMarca);
            foreach (CacMovimentoMarketShareConsultaMovimentoResumoVendedorModel item in items)
            {
                if (item.Vendedor!.Value == vendedor)
                {
                    if (item.NomeMarca == responseItemDados.Fabrica)
                    {
                        if (item.Tipo == responseItemDados.Tipo)
                        {
                            // The seller's columns and the detail line's columns both receive this
                            // row's ramo values. The seller's Total is filled later from the sum
                            // of its details.
                            TotalizarRamosAtividadesDuplo(request, item, responseItem.Colunas, responseItemDados.Colunas);

                            responseItemDados.Total += Convert.ToInt32(item.Total);
                        }
                        else
                        {
                            responseItemDados.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItemDados.Total, totalGeral);
                            responseItem.Dados.Add(responseItemDados);

                            responseItemDados = new(item.Tipo, item.NomeMarca);
                            TotalizarRamosAtividadesDuplo(request, item, responseItem.Colunas, responseItemDados.Colunas);

                            responseItemDados.Total += Convert.ToInt32(item.Total);
                        }
                    }
                    else
                    {
                        // A brand change with the same seller closes the detail line the same way
                        // as a type change.
                        responseItemDados.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItemDados.Total, totalGeral);
                        responseItem.Dados.Add(responseItemDados);

                        responseItemDados = new(item.Tipo, item.NomeMarca);
                        TotalizarRamosAtividadesDuplo(request, item, responseItem.Colunas, responseItemDados.Colunas);

                        responseItemDados.Total += Convert.ToInt32(item.Total);
                    }
                }
                else
                {
                    // On a seller change, the open detail line is closed, the detail totals are
                    // summed into the seller, and the seller is stored. A new seller and detail
                    // then open from the current row. Example: details of 4 and 6 give the seller
                    // a Total of 10.
                    responseItemDados.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItemDados.Total, totalGeral);
                    responseItem.Dados.Add(responseItemDados);

                    responseItem.Dados.ForEach
                    (
                        itemDado =>
                        {
                            responseItem.Total += itemDado.Total!;
                        }
                    );

                    responseItem.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItem.Total, totalGeral);
                    ret.Add(responseItem);

                    responseItem = new($"{item.Vendedor} - {item.Nome}");
                    vendedor = item.Vendedor!.Value;
                    responseItem.Dados = new List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponseItem>();
                    responseItemDados = new(item.Tipo, item.NomeMarca);

                    TotalizarRamosAtividadesDuplo(request, item, responseItem.Colunas, responseItemDados.Colunas);

                    responseItemDados.Total += Convert.ToInt32(item.Total);
                }
            }

            // The last detail line and seller are never closed inside the loop, so they are
            // finished here.
            responseItemDados.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItemDados.Total, totalGeral);
            responseItem.Dados.Add(responseItemDados);

            responseItem.Dados.ForEach
            (
                itemDado =>
                {
                    responseItem.Total += itemDado.Total!;
                }
            );

            responseItem.MKS = new CacMovimentoMarketShareConsultaMovimentoResumoResponseMks(responseItem.Total, totalGeral);
            ret.Add(responseItem);

            return ret;
        }

        /// <summary>
        /// A position counts as selected when it is neither empty nor the "-1" placeholder.
        /// </summary>
        private static bool RetornarInfoVisibilidade(string Posicao)
        {
            return !string.IsNullOrEmpty(Posicao) && (Posicao != "-1");
        }

        /// <summary>
        /// Column visibility follows only the ramo de atividade positions. The profession positions
        /// never make a column visible, even though they feed the same Ramo sums.
        /// </summary>
        private static void DefinirVisibilidadeColunas(CacMovimentoMarketShareConsultaMovimentoRequest request, CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos responseItemColunas)
        {
            responseItemColunas.Posicao1.Visivel = RetornarInfoVisibilidade(request.Parametros.SelRegistrosRamosAtividades.Posicao1!);
            responseItemColunas.Posicao2.Visivel = RetornarInfoVisibilidade(request.Parametros.SelRegistrosRamosAtividades.Posicao2!);
            responseItemColunas.Posicao3.Visivel = RetornarInfoVisibilidade(request.Parametros.SelRegistrosRamosAtividades.Posicao3!);
            responseItemColunas.Posicao4.Visivel = RetornarInfoVisibilidade(request.Parametros.SelRegistrosRamosAtividades.Posicao4!);
            responseItemColunas.Posicao5.Visivel = RetornarInfoVisibilidade(request.Parametros.SelRegistrosRamosAtividades.Posicao5!);
            responseItemColunas.Posicao6.Visivel = RetornarInfoVisibilidade(request.Parametros.SelRegistrosRamosAtividades.Posicao6!);
            responseItemColunas.Posicao7.Visivel = RetornarInfoVisibilidade(request.Parametros.SelRegistrosRamosAtividades.Posicao7!);
            responseItemColunas.Posicao8.Visivel = RetornarInfoVisibilidade(request.Parametros.SelRegistrosRamosAtividades.Posicao8!);
        }

        /// <summary>
        /// Adds one row's ramo values into a column set using reflection. The i-th property of
        /// colunas is paired with Titulo{i+1} of TitulosColunas and Ramo{i+1} of the row, so the
        /// column properties must come back in position order. Only visible columns with a matching
        /// title property are updated; they take that title and add the row's value. Outros always
        /// becomes visible with its fixed title and accumulates SemRamo.
        /// </summary>
        private static void TotalizarRamosAtividades(CacMovimentoMarketShareConsultaMovimentoRequest request, CacMovimentoMarketShareConsultaMovimentoResumoBaseModel model, CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulos colunas)
        {
            DefinirVisibilidadeColunas(request, colunas);
            PropertyInfo[] colunasPropertyInfo = colunas.GetType().GetProperties();
            for (int i = 0; i < colunasPropertyInfo.Length; i++)
            {
                CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem coluna = (CacMovimentoMarketShareConsultaMovimentoResumoResponseRotulosItem)colunasPropertyInfo[i].GetValue(colunas)!;
                if (coluna.Visivel)
                {
                    // A missing Titulo property leaves the column untouched. A missing Ramo
                    // property on the model would throw, because the Find result is dereferenced
                    // directly.
                    PropertyInfo? tmp = request.Parametros.TitulosColunas.GetType().GetProperties().ToList<PropertyInfo>().Find(property => property.Name == $"Titulo{i + 1}");
                    if (tmp != null)
                    {
                        string? titulo = (string?)tmp.GetValue(request.Parametros.TitulosColunas);
                        coluna.Titulo = titulo;
                        decimal? ramo = (decimal?)model.GetType().GetProperties().ToList<PropertyInfo>().Find(property => property.Name == $"Ramo{i + 1}")!.GetValue(model);
                        // A null Ramo value is boxed to null and converts to 0, so it adds
                        // nothing; decimal values are rounded as in the totals.
                        coluna.Total += Convert.ToInt32(ramo);
                    }
                }
            }

            // O rótulo da coluna 'Outros' deverá sempre permancer como 'Outros', não poderá ser alterado como acontece com os demais rótulos, se for essa a vontae do cliente ele deverá informar nos rótulos dos fitros parâmetros da tela de MKS-Share
            colunas.Outros.Visivel = true;
            colunas.Outros.Titulo = "Outros";

            // SemRamo is added like the other columns, and a null value adds 0.
            colunas.Outros.Total += Convert.ToInt32(model.SemRamo);
        }

        /// <summary>
        /// Rejects a request with no company/branch selection, without both dates, or with no ramo
        /// position filled, each with status 412. It must run before
        /// PreencheRamosProfissoesValorPadrao, which fills every empty position.
        /// </summary>
        public void ValidarParametrosRequest(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            if (string.IsNullOrEmpty(request.SelRegistroEmpresaRevenda))
            {
                throw new BeltaroException("[Erro 2217] Revenda inválida!", statusCode: 412);
            }
            if (!request.DataInicial.HasValue || !request.DataFinal.HasValue)
            {
                throw new BeltaroException("[Erro 2079] Informe as datas inicial e final, para continuar!", statusCode: 412);
            }
            if (!ValidarParametrosRequestAlgumRotuloFoiPreenchido(request.Parametros.SelRegistrosRamosAtividades))
            {
                throw new BeltaroException("[Erro 2079] Informe algum ramo de atividade, para continuar!", statusCode: 412);
            }
        }

        /// <summary>
        /// Returns true at the first property that is neither null nor empty, and false when all
        /// positions are blank. Every property must be a string for the cast.
        /// </summary>
        public bool ValidarParametrosRequestAlgumRotuloFoiPreenchido(CacMovimentoMarketShareConsultaParametrosRotulos rotulos)
        {
            bool ret = false;
            foreach (PropertyInfo propTipoParametro in rotulos.GetType().GetProperties())
            {
                string valor = ((string?)propTipoParametro.GetValue(rotulos)) !;
                if (!string.IsNullOrEmpty(valor))
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Family summary. It has the same origin branches as the market summary, but each SELECT
        /// ends with family description, competitor code and brand name. The brand uses MAX because
        /// it is not in the group by. The NaoParticipou branch joins model and family in the WHERE,
        /// so movements without a model are left out. The union gets an order by and is then
        /// resorted in memory by family, brand and competitor for the totaling pass.
        /// </summary>
        public List<CacMovimentoMarketShareConsultaMovimentoResumoFamiliaResponse> ConsultarResumoFamilia(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string sql = "";
            this.InicializaConsultaMovimento(request);

            if (request.OrigemInformacoes.NaoParticipou == 'S')
            {
                sql = $@" {RetornaSqlNaoParticipou1}
                                 {RetornaSqlRamosProfissoesTipo1("CMS.QUANTIDADE")},
                                 VFA.DES_FAMILIA DesFamilia,
                                 FCO.CLIENTE CodConcorrente,
                                 MAX(GM.NOME_MARCA) DesMarca
                            from CAC_MOVIMENTO_MARKET_SHARE CMS left outer join FAT_VENDEDOR FVE on FVE.EMPRESA = CMS.EMPRESA and FVE.REVENDA = CMS.REVENDA and FVE.VENDEDOR = CMS.VENDEDOR,
                                 VEI_MODELO VMO,
                                 VEI_FAMILIA VFA JOIN GER_MARCA GM ON GM.MARCA = VFA.MARCA,
                                 {RetornaSqlNaoParticipou2}
                            and VMO.EMPRESA = CMS.EMPRESA
                            and VMO.MODELO = CMS.MODELO
                            and VFA.EMPRESA = VMO.EMPRESA
                            and VFA.FAMILIA = VMO.FAMILIA ";
                // Appended after the model and family join conditions, so the company/branch,
                // brand, family, date and seller filters continue the same WHERE.
                sql += this.RetornaSqlModelo6(request);
                sql += " group by CMS.EMPRESA, CMS.REVENDA, CMS.CLIENTE, VFA.FAMILIA, VFA.DES_FAMILIA, FCO.NOME, FCO.CLIENTE ";
                sqlPreenchido = true;
            }
            if (request.OrigemInformacoes.VendaRealizada == 'S')
            {
                sql += $@" {(sqlPreenchido ? " union " : "")}
                                  {this.RetornaSqlModelo7()},
                                  VFA.DES_FAMILIA DesFamilia,
                                  REV.CLIENTE CodConcorrente,
                                  MAX(GM.NOME_MARCA) DesMarca
                             {this.RetornaSqlVendaRealizada2(request)} ";
                sql += " group by FMC.EMPRESA_ORIGEM, FMC.REVENDA_ORIGEM, FMC.CLIENTE, VFA.FAMILIA, VFA.DES_FAMILIA, REV.NOME_FANTASIA, REV.CLIENTE ";
                sqlPreenchido = true;
            }
            if (request.OrigemInformacoes.VendaDireta == 'S')
            {
                sql += $@" {(sqlPreenchido ? " union " : "")}
                           {this.RetornaSqlModelo8()},
                                  VFA.DES_FAMILIA DesFamilia,
                                  REV.CLIENTE CodConcorrente,
                                  MAX(GM.NOME_MARCA) DesMarca
                             {this.RetornaSqlVendaDireta2(request)}";
                sql += " group by VEI.EMPRESA, VEI.REVENDA_ORIGEM, CCO.CLIENTE, VFA.FAMILIA, VFA.DES_FAMILIA, REV.NOME_FANTASIA, REV.CLIENTE ";
                sqlPreenchido = true;
            }
            if (request.OrigemInformacoes.VendaPerdida == 'S')
            {
                sql += $@" {(sqlPreenchido ? " union " : "")}
                           {RetornaSqlVendaPerdida1}
                                  {RetornaSqlRamosProfissoesTipo1("CIN.QTD_PRETENDIDA")},
                                  VFA.DES_FAMILIA DesFamilia,
                                  FCO.CLIENTE CodConcorrente,
                                  MAX(GM.NOME_MARCA) DesMarca
                             from CAC_CONTATO CCO      inner join CAC_INTERESSE CIN on (CIN.EMPRESA = CCO.EMPRESA) and (CIN.REVENDA = CCO.REVENDA) and (CIN.CONTATO = CCO.CONTATO)
                                                       left outer join VEI_MODELO VMO   on (VMO.EMPRESA = CIN.EMPRESA) and (VMO.MODELO = CIN.MODELO)
                                                       left outer join VEI_FAMILIA VFA  on (VFA.EMPRESA = VMO.EMPRESA) and (VFA.FAMILIA = VMO.FAMILIA)
                                                       JOIN GER_MARCA GM ON GM.MARCA = VFA.MARCA,
                                  CAC_PROVIDENCIA CPR,
                                  FAT_CLIENTE FCO,
                                  FAT_CLIENTE FCL      left outer join FAT_PESSOA_JURIDICA FPJ on FCL.CLIENTE = FPJ.CLIENTE
                                                       left outer join FAT_PESSOA_FISICA   FPF ON FCL.CLIENTE = FPF.CLIENTE
                           {RetornaSqlVendaPerdida2(request)}";
                // RetornaSqlVendaPerdida2 opens the WHERE, so the joins of FCO and FCL to the
                // providencia and the contact follow it as plain and-conditions.
                sql += @" and FCO.CLIENTE = CPR.CONCORRENTE
                          and FCL.CLIENTE = CCO.CLIENTE ";
                sql += " group by CCO.EMPRESA, CCO.REVENDA, CCO.CLIENTE, VFA.FAMILIA, VFA.DES_FAMILIA, FCO.NOME, FCO.CLIENTE ";
                sqlPreenchido = true;
            }
            if (request.ConsiderarVendasPerdidasSemInteresse == 'S')
            {
                // Without interest rows there is no family or brand, so both are the literal 'Sem
                // Interesse' and the grouping leaves them out.
                sql += $@" {(sqlPreenchido ? " union " : "")}
                           {RetornaSqlVendasPerdidasSemInteresse1},
                                  {RetornaSqlRamosProfissoesTipo1("1")},
                                  'Sem Interesse' DesFamilia,
                                  FCO.CLIENTE CodConcorrente,
                                  'Sem Interesse' DesMarca
                             from CAC_CONTATO CCO,
                                  CAC_PROVIDENCIA CPR,
                                  FAT_CLIENTE FCO,
                                  FAT_CLIENTE FCL left outer join FAT_PESSOA_JURIDICA FPJ on FCL.CLIENTE = FPJ.CLIENTE
                                                  left outer join FAT_PESSOA_FISICA   FPF on FCL.CLIENTE = FPF.CLIENTE
                            {this.RetornaSqlVendasPerdidasSemInteresse2(request)}";
                sql += @" and FCL.CLIENTE = CCO.CLIENTE
                          and FCO.CLIENTE = CPR.CONCORRENTE ";
                sql += " group by CCO.EMPRESA, CCO.REVENDA, CCO.CLIENTE, FCO.NOME, FCO.CLIENTE ";
            }

            // This order by names output columns of the union, so every branch must keep them
            // under those names.
            sql += " order by Empresa, Revenda, Cliente, Familia, DesMarca, Concorrente";

            // As in the market summary, parameters are bound only after all builders have run.
            ConsultarResumoAdicionarParametrosSql(sqlEmpresaRevendaResult, request, todosRamosAtividade, todasProfissoes);

            var resumoFamilia = DbContext.ObterLista<CacMovimentoMarketShareConsultaMovimentoResumoFamiliaModel>(sql, sqlEmpresaRevendaResult.Parameter);
            // The totaling pass needs rows with the same family, brand and competitor to be
            // adjacent, and this sort ensures that whatever order the database returned.
            resumoFamilia = resumoFamilia.OrderBy(item => item.DesFamilia).ThenBy(item => item.DesMarca).ThenBy(item => item.Concorrente).ToList();

            return TotalizarItensResumoFamilia(request, resumoFamilia);
        }

        /// <summary>
        /// Adds every bind value the assembled SQL may reference into the parameter set of the last
        /// company/branch filter. dataHoraInicial and dataHoraFinal are the request dates passed
        /// through PrimeiraHora and UltimaHora, while dataInicial and dataFinal pass unchanged.
        /// Each optional list is added only under the same non-empty test that decides whether its
        /// SQL fragment is written, split on commas for the in clauses. TryAdd keeps a value
        /// already stored under the same name.
        /// </summary>
        private void ConsultarResumoAdicionarParametrosSql(SqlEmpresaRevendaResult sqlEmpresaRevendaResult, CacMovimentoMarketShareConsultaMovimentoRequest request, string? todosRamosAtividade, string? todasProfissoes)
        {
            sqlEmpresaRevendaResult.Parameter.TryAdd("dataHoraInicial", request.DataInicial!.Value.PrimeiraHora());
            sqlEmpresaRevendaResult.Parameter.TryAdd("dataHoraFinal", request.DataFinal!.Value.UltimaHora());
            sqlEmpresaRevendaResult.Parameter.TryAdd("dataInicial", request.DataInicial);
            sqlEmpresaRevendaResult.Parameter.TryAdd("dataFinal", request.DataFinal);
            if (!string.IsNullOrEmpty(request.SelRegistroMarca))
            {
                sqlEmpresaRevendaResult.Parameter.TryAdd("listaMarca", request.SelRegistroMarca.Split(','));
            }
            if (!string.IsNullOrEmpty(request.SelRegistroFamilia))
            {
                sqlEmpresaRevendaResult.Parameter.TryAdd("listaFamilia", request.SelRegistroFamilia.Split(','));
            }
            if (!string.IsNullOrEmpty(request.SelRegistroVendedor))
            {
                sqlEmpresaRevendaResult.Parameter.TryAdd("listaVendedor", request.SelRegistroVendedor.Split(','));
            }
            if (!string.IsNullOrEmpty(request.Parametros.SelRegistroMotivosVendaPerdidaNaoDevemSerSelecionados))
            {
                sqlEmpresaRevendaResult.Parameter.TryAdd("listaMotivosVendaPerdidaNaoDevemSerSelecionados", request.Parametros.SelRegistroMotivosVendaPerdidaNaoDevemSerSelecionados.Split(','));
            }
            if (!string.IsNullOrEmpty(request.Parametros.SelRegistroTransacoesDevolucaoDevemSerSelecionadas))
            {
                sqlEmpresaRevendaResult.Parameter.TryAdd("listaTransacoesDevolucaoDevemSerSelecionadas", request.Parametros.SelRegistroTransacoesDevolucaoDevemSerSelecionadas.Split(','));
            }
            // The ramo and profession lists are added unconditionally. Their positions are not
            // null here because PreencheRamosProfissoesValorPadrao filled them, and an unselected
            // position binds the single value "-1".
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaRamosAtividades1", request.Parametros.SelRegistrosRamosAtividades.Posicao1!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaRamosAtividades2", request.Parametros.SelRegistrosRamosAtividades.Posicao2!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaRamosAtividades3", request.Parametros.SelRegistrosRamosAtividades.Posicao3!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaRamosAtividades4", request.Parametros.SelRegistrosRamosAtividades.Posicao4!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaRamosAtividades5", request.Parametros.SelRegistrosRamosAtividades.Posicao5!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaRamosAtividades6", request.Parametros.SelRegistrosRamosAtividades.Posicao6!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaRamosAtividades7", request.Parametros.SelRegistrosRamosAtividades.Posicao7!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaRamosAtividades8", request.Parametros.SelRegistrosRamosAtividades.Posicao8!.Split(','));
            // The all-codes strings come from InicializaConsultaMovimento, so this method must run
            // after it.
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaTodosRamosAtividades", todosRamosAtividade!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaProfissoes1", request.Parametros.SelRegistrosProfissoes.Posicao1!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaProfissoes2", request.Parametros.SelRegistrosProfissoes.Posicao2!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaProfissoes3", request.Parametros.SelRegistrosProfissoes.Posicao3!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaProfissoes4", request.Parametros.SelRegistrosProfissoes.Posicao4!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaProfissoes5", request.Parametros.SelRegistrosProfissoes.Posicao5!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaProfissoes6", request.Parametros.SelRegistrosProfissoes.Posicao6!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaProfissoes7", request.Parametros.SelRegistrosProfissoes.Posicao7!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaProfissoes8", request.Parametros.SelRegistrosProfissoes.Posicao8!.Split(','));
            sqlEmpresaRevendaResult.Parameter.TryAdd("listaTodasProfissoes", todasProfissoes!.Split(','));
        }

        /// <summary>
        /// Seller summary. Each enabled origin selects company, branch, seller user as Vendedor,
        /// seller name, a Tipo column (family group or family description), brand name, customer
        /// name, Total and the ramo columns, grouped by the same keys. Unlike the other summaries,
        /// the realized-sale, direct-sale and lost-sale branches build their own FROM lists with
        /// the seller and user tables, so the seller filter can use FVE.USUARIO directly.
        /// </summary>
        public List<CacMovimentoMarketShareConsultaMovimentoResumoVendedorResponse> ConsultarResumoVendedor(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string sql = "";
            this.InicializaConsultaMovimento(request);

            if (request.OrigemInformacoes.NaoParticipou == 'S')
            {
                sql = @" select CMS.Empresa,
                                 CMS.Revenda, 
                                 FVE.USUARIO Vendedor,
                                 GUS.Nome, ";
                // With alias "Tipo" this adds the family group or family description column and
                // its trailing comma.
                sql += RetornaSqlTotalizarVendasGrupoFamiliaResumoVendedor(request.Parametros.TotalizarVendasGrupoFamiliaResumoVendedor, "Tipo");
                sql += @" GMA.NOME_MARCA NomeMarca,
                           FCL.NOME Cliente,
                           sum(CMS.QUANTIDADE) Total,
                           " + RetornaSqlRamosProfissoesTipo1("CMS.QUANTIDADE") + @"
                      from CAC_MOVIMENTO_MARKET_SHARE CMS left outer join FAT_VENDEDOR FVE on FVE.EMPRESA = CMS.EMPRESA and FVE.REVENDA = CMS.REVENDA and FVE.VENDEDOR = CMS.VENDEDOR
                                                          left outer join GER_USUARIO GUS on GUS.USUARIO = FVE.USUARIO
                                                          left outer join VEI_MODELO VMO on VMO.EMPRESA = CMS.EMPRESA and VMO.MODELO = CMS.MODELO 
                                                          left outer join VEI_FAMILIA VFA on VFA.EMPRESA = VMO.EMPRESA and VFA.FAMILIA = VMO.FAMILIA
                                                          left outer join GER_MARCA GMA on GMA.MARCA = VFA.MARCA
                                                          left outer join VEI_FAMILIA_GRUPO VFG on VFG.EMPRESA = VFA.EMPRESA and VFG.FAMILIA_GRUPO = VFA.FAMILIA_GRUPO,
                           FAT_CLIENTE FCL                left outer join FAT_PESSOA_JURIDICA FPJ ON FCL.CLIENTE = FPJ.CLIENTE
                                                          left outer join FAT_PESSOA_FISICA FPF   ON FCL.CLIENTE = FPF.CLIENTE
                    where CMS.CLIENTE = FCL.CLIENTE ";
                sql += RetornaSqlModelo6(request);
                sql += @" group by CMS.EMPRESA, CMS.REVENDA, FVE.USUARIO, GUS.NOME, ";
                // Called again without an alias for the group by, so the grouping uses the same
                // expression as the selected Tipo column.
                sql += RetornaSqlTotalizarVendasGrupoFamiliaResumoVendedor(request.Parametros.TotalizarVendasGrupoFamiliaResumoVendedor);
                sql += " GMA.NOME_MARCA, FCL.NOME ";
                sqlPreenchido = true;
            }

            if (request.OrigemInformacoes.VendaRealizada == 'S')
            {
                sql += $" {(sqlPreenchido ? " union " : "")} \r\n                           select FMC.EMPRESA_ORIGEM Empresa,\r\n                                  FMC.REVENDA_ORIGEM Revenda,\r\n                                  FVE.USUARIO Vendedor,\r\n                                  GUS.Nome, ";
                sql += RetornaSqlTotalizarVendasGrupoFamiliaResumoVendedor(request.Parametros.TotalizarVendasGrupoFamiliaResumoVendedor, "Tipo");
                // The realized-sale branch uses the signed type 2 ramo columns. It takes the
                // seller from the invoice-seller table, keeping only rows whose seller type is
                // null or 'N'.
                sql += $@" GMA.NOME_MARCA NomeMarca,
                           FCL.NOME Cliente,
                           sum(case when TTR.TIPO = 'S' then 1 else -1 end) Total,
                           {RetornaSqlRamosProfissoesTipo2()}
                      from FAT_MOVIMENTO_CAPA FMC, FAT_MOVIMENTO_VEICULO FMV, VEI_VEICULO VEI, VEI_MODELO VMO, 
                           VEI_FAMILIA VFA left outer join VEI_FAMILIA_GRUPO VFG on VFG.EMPRESA = VFA.EMPRESA and VFG.FAMILIA_GRUPO = VFA.FAMILIA_GRUPO,
                           GER_MARCA             GMA,
                           FAT_TIPO_TRANSACAO    TTR,
                           GER_REVENDA           REV,
                           FAT_CLIENTE           FCL left outer join FAT_PESSOA_JURIDICA FPJ ON FCL.CLIENTE = FPJ.CLIENTE
                                                     left outer join FAT_PESSOA_FISICA   FPF ON FCL.CLIENTE = FPF.CLIENTE,
                           FAT_NOTAS_VENDEDOR    FNV,
                           FAT_VENDEDOR          FVE,
                           GER_USUARIO           GUS 
                     where FMC.STATUS = 'F'
                       and FMV.EMPRESA = FMC.EMPRESA
                       and FMV.REVENDA = FMC.REVENDA
                       and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                       and FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                       and FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                       and FMV.CONTADOR = FMC.CONTADOR
                       and VEI.EMPRESA = FMV.EMPRESA
                       and VEI.VEICULO = FMV.VEICULO
                       and VMO.EMPRESA = VEI.EMPRESA
                       and VMO.MODELO = VEI.MODELO
                       and VFA.EMPRESA = VMO.EMPRESA
                       and VFA.FAMILIA = VMO.FAMILIA
                       and GMA.MARCA = VFA.MARCA
                       and VEI.NOVO_USADO = 'N'
                       and TTR.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                       and ((TTR.TIPO = 'S' and TTR.SUBTIPO_TRANSACAO = 'N') ";
                // The text above leaves the transaction-type condition open after its first
                // alternative. This call supplies the second alternative and the closing
                // parenthesis.
                sql += RetornaSqlSelRegistroTransacoesDevolucaoDevemSerSelecionadas(request.Parametros.SelRegistroTransacoesDevolucaoDevemSerSelecionadas);
                sql += @" and FCL.CLIENTE = FMC.CLIENTE
                           and REV.EMPRESA = FMC.EMPRESA_ORIGEM
                           and REV.REVENDA = FMC.REVENDA_ORIGEM
                           and FNV.EMPRESA = FMV.EMPRESA
                           and FNV.REVENDA = FMV.REVENDA
                           and FNV.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL
                           and FNV.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL
                           and FNV.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO
                           and FNV.CONTADOR = FMV.CONTADOR
                           and (FNV.TIPO_VENDEDOR is null or FNV.TIPO_VENDEDOR = 'N')
                           and FVE.EMPRESA = FNV.EMPRESA
                           and FVE.REVENDA = FNV.REVENDA
                           and FVE.VENDEDOR = FNV.VENDEDOR
                           and GUS.USUARIO = FVE.USUARIO ";
                // RetornaSqlModelo1 here replaces sqlEmpresaRevendaResult with a filter on the
                // origin company and branch of the invoice.
                sql += RetornaSqlModelo1(request, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM");
                sql += RetornaSqlModelo2(request, "FMC.DTA_ENTRADA_SAIDA");
                sql += " group by FMC.EMPRESA_ORIGEM, FMC.REVENDA_ORIGEM, FVE.USUARIO, GUS.NOME, ";
                sql += RetornaSqlTotalizarVendasGrupoFamiliaResumoVendedor(request.Parametros.TotalizarVendasGrupoFamiliaResumoVendedor);
                sql += " GMA.NOME_MARCA, FCL.NOME ";
                sqlPreenchido = true;
            }

            if (request.OrigemInformacoes.VendaDireta == 'S')
            {
                // Direct sales take the seller from the vehicle's VD seller columns and count one
                // per vehicle in Total and in every ramo column.
                sql += $" {(sqlPreenchido ? " union " : "")}\r\n                           select VEI.EMPRESA Empresa,\r\n                                  VEI.REVENDA_ORIGEM Revenda,\r\n                                  FVE.USUARIO Vendedor,\r\n                                  GUS.Nome, ";
                sql += RetornaSqlTotalizarVendasGrupoFamiliaResumoVendedor(request.Parametros.TotalizarVendasGrupoFamiliaResumoVendedor, "Tipo");
                sql += $@" GMA.NOME_MARCA NomeMarca,
                           FCL.NOME Cliente,
                           count(VEI.VEICULO) Total,
                           {RetornaSqlRamosProfissoesTipo1("1")}
                      from VEI_VEICULO    VEI,
                           GER_REVENDA    REV,
                           VEI_MODELO     VMO,
                           VEI_FAMILIA    VFA left outer join VEI_FAMILIA_GRUPO VFG on VFG.EMPRESA = VFA.EMPRESA and VFG.FAMILIA_GRUPO = VFA.FAMILIA_GRUPO,
                           GER_MARCA      GMA,
                           VEI_PROPOSTA   VPR,
                           CAC_CONTATO    CCO,
                           FAT_CLIENTE    FCL left outer join FAT_PESSOA_FISICA FPF   on (FCL.CLIENTE = FPF.CLIENTE)
                                              left outer join FAT_PESSOA_JURIDICA FPJ on (FCL.CLIENTE = FPJ.CLIENTE),
                           FAT_VENDEDOR   FVE,
                           GER_USUARIO    GUS
                     where VEI.DTA_NOTIFICACAO_CREDITO is not null
                       and VEI.VENDEDOR_VD is not null
                       and VEI.TIPO_VENDA in ('D','F','N')
                       and REV.EMPRESA = VEI.EMPRESA
                       and REV.REVENDA = VEI.REVENDA_ORIGEM
                       and VMO.EMPRESA = VEI.EMPRESA
                       and VMO.MODELO = VEI.MODELO
                       and VFA.EMPRESA = VMO.EMPRESA
                       and VFA.FAMILIA = VMO.FAMILIA
                       and GMA.MARCA = VFA.MARCA
                       and VPR.EMPRESA_VEICULO = VEI.EMPRESA
                       and VPR.VEICULO = VEI.VEICULO
                       and CCO.EMPRESA = VPR.EMPRESA
                       and CCO.REVENDA = VPR.REVENDA
                       and CCO.CONTATO = VPR.CONTATO
                       and FCL.CLIENTE = CCO.CLIENTE
                       and FVE.EMPRESA = VEI.EMPRESA_VENDEDOR_VD
                       and FVE.REVENDA = VEI.REVENDA_VENDEDOR_VD
                       and FVE.VENDEDOR = VEI.VENDEDOR_VD
                       and GUS.USUARIO = FVE.USUARIO ";
                sql += RetornaSqlModelo1(request, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM");
                sql += RetornaSqlModelo2(request, "VEI.DTA_VENDA");
                sql += " group by VEI.EMPRESA, VEI.REVENDA_ORIGEM, FVE.USUARIO, GUS.NOME, ";
                sql += RetornaSqlTotalizarVendasGrupoFamiliaResumoVendedor(request.Parametros.TotalizarVendasGrupoFamiliaResumoVendedor);
                sql += " GMA.NOME_MARCA, FCL.NOME ";
                sqlPreenchido = true;
            }

            if (request.OrigemInformacoes.VendaPerdida == 'S')
            {
                // Lost sales find the seller through the user the contact was forwarded to.
                // CAC_INTERESSE is left-joined, so a contact without interest rows still appears,
                // with a null quantity.
                sql += $" {(sqlPreenchido ? " union " : "")}\r\n                           select CCO.Empresa,\r\n                                  CCO.Revenda,\r\n                                  FVE.USUARIO Vendedor,\r\n                                  GUS.Nome, ";
                sql += RetornaSqlTotalizarVendasGrupoFamiliaResumoVendedor(request.Parametros.TotalizarVendasGrupoFamiliaResumoVendedor, "Tipo");
                sql += $@" GMA.NOME_MARCA NomeMarca,
                           FCL.NOME Cliente,
                           sum(CIN.QTD_PRETENDIDA) Total,
                           {RetornaSqlRamosProfissoesTipo1("CIN.QTD_PRETENDIDA")}
                      from CAC_PROVIDENCIA CPR, CAC_CONTATO CCO left outer join CAC_INTERESSE CIN on (CIN.EMPRESA = CCO.EMPRESA) and (CIN.REVENDA = CCO.REVENDA) and (CIN.CONTATO = CCO.CONTATO)
					                                            left outer join VEI_MODELO VMO on (VMO.EMPRESA = CIN.EMPRESA) and (VMO.MODELO = CIN.MODELO) 
                                                                left outer join VEI_FAMILIA VFA on (VFA.EMPRESA = VMO.EMPRESA ) and (VFA.FAMILIA = VMO.FAMILIA)
                                                                left outer join GER_MARCA GMA on (GMA.MARCA = VFA.MARCA)
                                                                left outer join VEI_FAMILIA_GRUPO VFG on VFG.EMPRESA = VFA.EMPRESA and VFG.FAMILIA_GRUPO = VFA.FAMILIA_GRUPO,
                           FAT_CLIENTE FCO,
                           FAT_CLIENTE FCL                      left outer join FAT_PESSOA_JURIDICA FPJ on FCL.CLIENTE = FPJ.CLIENTE
                                                                left outer join FAT_PESSOA_FISICA   FPF ON FCL.CLIENTE = FPF.CLIENTE,
                           FAT_VENDEDOR FVE,
                           GER_USUARIO GUS
                     {RetornaSqlVendaPerdida2(request)} ";
                // The joins of competitor, customer, seller and user come after the WHERE opened
                // by RetornaSqlVendaPerdida2.
                sql += @" and FCO.CLIENTE = CPR.CONCORRENTE
                          and FCL.CLIENTE = CCO.CLIENTE
                          and FVE.EMPRESA = CCO.EMPRESA
                          and FVE.REVENDA = CCO.REVENDA
                          and FVE.USUARIO = CCO.USUARIO_ENCAMINHADO
                          and GUS.USUARIO = FVE.USUARIO ";
                sql += " group by CCO.EMPRESA, CCO.REVENDA, FVE.USUARIO, GUS.NOME, ";
                sql += RetornaSqlTotalizarVendasGrupoFamiliaResumoVendedor(request.Parametros.TotalizarVendasGrupoFamiliaResumoVendedor);
                sql += " GMA.NOME_MARCA, FCL.NOME ";
            }

            ConsultarResumoAdicionarParametrosSql(sqlEmpresaRevendaResult, request, todosRamosAtividade, todasProfissoes);

            var resumoVendedor = DbContext.ObterLista<CacMovimentoMarketShareConsultaMovimentoResumoVendedorModel>(sql, sqlEmpresaRevendaResult.Parameter);
            // Sorted by seller, Tipo and brand, because the totaling pass breaks on seller and
            // then on brand or type, so rows sharing all three must be adjacent.
            resumoVendedor = resumoVendedor.OrderBy(item => item.Vendedor).ThenBy(item => item.Tipo).ThenBy(item => item.NomeMarca).ToList();
            return TotalizarItensResumoVendedor(request, resumoVendedor);
        }

        /// <summary>
        /// Returns the brand filter only when a brand list was given. The matching listaMarca
        /// parameter is added under the same test in ConsultarResumoAdicionarParametrosSql, so the
        /// two must change together.
        /// </summary>
        public string RetornaSqlSelRegistroMarca(string valorSelRegistro)
        {
            string ret = "";

            if (!string.IsNullOrEmpty(valorSelRegistro))
            {
                ret = @" and VFA.MARCA in :listaMarca ";
            }

            return ret;
        }
        /// <summary>
        /// Family filter, with listaFamilia added under the same test.
        /// </summary>
        public string RetornaSqlSelRegistroFamilia(string valorSelRegistro)
        {
            string ret = "";

            if (!string.IsNullOrEmpty(valorSelRegistro))
            {
                ret = @" and VFA.FAMILIA in :listaFamilia ";
            }

            return ret;
        }
        /// <summary>
        /// Filters on FVE.USUARIO, so it fits only where FAT_VENDEDOR is in the FROM as FVE.
        /// </summary>
        public string RetornaSqlSelRegistroVendedor(string valorSelRegistro)
        {
            string ret = "";

            if (!string.IsNullOrEmpty(valorSelRegistro))
            {
                ret = @" and FVE.USUARIO in :listaVendedor ";
            }

            return ret;
        }

        /// <summary>
        /// For direct sales, the seller filter is an exists subquery on the vehicle's VD seller, so
        /// the outer query does not need FAT_VENDEDOR. It shares listaVendedor with the other
        /// seller filters.
        /// </summary>
        public string RetornaSqlSelRegistroVendedorVendaDireta(string valorSelRegistro)
        {
            string ret = "";

            if (!string.IsNullOrEmpty(valorSelRegistro))
            {
                ret = @" and exists (select VENDEDOR from FAT_VENDEDOR
                                       where EMPRESA = VEI.EMPRESA_VENDEDOR_VD
                                         and REVENDA = VEI.REVENDA_VENDEDOR_VD
                                         and VENDEDOR = VEI.VENDEDOR_VD
                                         and USUARIO in :listaVendedor
                                     ) ";
            }

            return ret;
        }
        /// <summary>
        /// For realized sales, the filter checks through the invoice-seller table that some seller
        /// of the invoice line belongs to the selected users. It refers to FMV, so the outer query
        /// must have FAT_MOVIMENTO_VEICULO as FMV.
        /// </summary>
        public string RetornaSqlSelRegistroVendedorVendaRealizada(string valorSelRegistro)
        {
            string ret = "";

            if (!string.IsNullOrEmpty(valorSelRegistro))
            {
                ret = @" and exists (select FVE.VENDEDOR 
                                        from FAT_NOTAS_VENDEDOR FNV,
                                             FAT_VENDEDOR FVE
                                       where FNV.EMPRESA = FMV.EMPRESA
                                         and FNV.REVENDA = FMV.REVENDA
                                         and FNV.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL
                                         and FNV.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL
                                         and FNV.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO
                                         and FNV.CONTADOR = FMV.CONTADOR
                                         and FVE.EMPRESA = FNV.EMPRESA
                                         and FVE.REVENDA = FNV.REVENDA
                                         and FVE.VENDEDOR = FNV.VENDEDOR
                                         and FVE.USUARIO in :listaVendedor) ";
            }

            return ret;
        }

        /// <summary>
        /// Completes the transaction-type group that the caller opens as ((TTR.TIPO = 'S' and ...).
        /// With a list it admits the chosen transaction types; otherwise it admits type 'E' with
        /// subtype 'D'. Either way it ends with two closing parentheses, one for the alternative
        /// and one for the group. Without a list the result reads ((TTR.TIPO = 'S' and
        /// TTR.SUBTIPO_TRANSACAO = 'N') or (TTR.TIPO = 'E' and TTR.SUBTIPO_TRANSACAO = 'D')).
        /// </summary>
        public string RetornaSqlSelRegistroTransacoesDevolucaoDevemSerSelecionadas(string valorSelRegistro)
        {
            string ret = "";

            if (!string.IsNullOrEmpty(valorSelRegistro))
            {
                ret = @" or (FMC.TIPO_TRANSACAO in :listaTransacoesDevolucaoDevemSerSelecionadas)) ";
            }
            else
            {
                ret = @" or (TTR.TIPO = 'E' and TTR.SUBTIPO_TRANSACAO = 'D')) ";
            }

            return ret;
        }

        /// <summary>
        /// Only 'S' adds the condition; null or any other value adds nothing. COALESCE treats a
        /// null VENDA_PERDIDA_CONFIRMADA as 'N', so those rows are dropped.
        /// </summary>
        public string RetornaSqlConsiderarSomenteVendasPerdidasConfirmadas(char? valor)
        {
            string ret = "";

            if (valor == 'S')
            {
                ret = @" and COALESCE(CPR.VENDA_PERDIDA_CONFIRMADA,'N') = 'S' ";
            }

            return ret;
        }

        /// <summary>
        /// Excludes providencias whose motive is in the given list; empty input adds no condition.
        /// </summary>
        public string RetornaSqlSelRegistroMotivosVendaPerdidaNaoDevemSerSelecionados(string valorSelRegistro)
        {
            string ret = "";

            if (!string.IsNullOrEmpty(valorSelRegistro))
            {
                ret = @" and CPR.MOTIVO not in :listaMotivosVendaPerdidaNaoDevemSerSelecionados ";
            }

            return ret;
        }

        /// <summary>
        /// Filters lost sales by the user the contact was forwarded to, using the same
        /// listaVendedor values.
        /// </summary>
        public string RetornaSqlSelRegistroVendedorVendaPerdida(string valorSelRegistro)
        {
            string ret = "";

            if (!string.IsNullOrEmpty(valorSelRegistro))
            {
                ret += $" and CCO.USUARIO_ENCAMINHADO in :listaVendedor ";
            }

            return ret;
        }

        /// <summary>
        /// Chooses the date that places a lost sale in the period: DataConfirmacao uses
        /// CCO.DTA_FECHAMENTO, and any other value uses CPR.DTA_VENDA_PERDIDA. Both use
        /// dataHoraInicial and dataHoraFinal rather than the plain dates.
        /// </summary>
        public string RetornaSqlOpcaoSelecaoVendaPerdida(EnumCacMovimentoMarketShareOpcaoSelecaoVendaPerdidaTipoData tipoData)
        {
            string ret = "";

            if (tipoData == EnumCacMovimentoMarketShareOpcaoSelecaoVendaPerdidaTipoData.DataConfirmacao)
            {
                ret = $@" and ((CCO.DTA_FECHAMENTO between :dataHoraInicial and :dataHoraFinal) or (CCO.DTA_FECHAMENTO between :dataHoraInicial and :dataHoraFinal)) ";
            }
            else
            {
                ret = $@" and ((CPR.DTA_VENDA_PERDIDA between :dataHoraInicial and :dataHoraFinal) or (CPR.DTA_VENDA_PERDIDA between :dataHoraInicial and :dataHoraFinal)) ";
            }

            return ret;
        }

        /// <summary>
        /// Picks the grouping column for the seller summary: 'S' selects the family group
        /// description, and anything else, null included, selects the family description. The alias
        /// is empty for the group by and "Tipo" for the select, and the trailing comma lets the
        /// caller continue the column list.
        /// </summary>
        public string RetornaSqlTotalizarVendasGrupoFamiliaResumoVendedor(char? valor, string alias = "")
        {
            string ret = "";

            if (valor == 'S')
            {
                ret = $@" VFG.DES_FAMILIA_GRUPO {alias}, ";
            }
            else
            {
                ret = $@" VFA.DES_FAMILIA {alias}, ";
            }

            return ret;
        }
        /// <summary>
        /// The column name is pasted into the text, so callers pass fixed column expressions. The
        /// dates are bound from dataInicial and dataFinal exactly as given in the request.
        /// </summary>
        public string RetornaSqlDataInicialBetweenDataFinal(string campo)
        {
            string ret = $@" and {campo} between :dataInicial and :dataFinal ";

            return ret;
        }
        /// <summary>
        /// Builds the company/branch condition through CNPUtils.GetSqlInClauseEmpresaRevenda and
        /// keeps the result in the shared field, whose Parameter set later receives all other
        /// binds. The condition is wrapped in parentheses so its content forms one and-term.
        /// </summary>
        public string RetornaSqlSelRegistroEmpresasRevendas(CacMovimentoMarketShareConsultaMovimentoRequest request, string campoEmpresa, string campoRevenda)
        {
            sqlEmpresaRevendaResult = CNPUtils.GetSqlInClauseEmpresaRevenda(request.SelRegistroEmpresaRevenda, campoEmpresa, campoRevenda);
            return $" and ({sqlEmpresaRevendaResult.Command}) ";
        }
        /// <summary>
        /// Company/branch, brand and family filters for a given pair of company and branch columns.
        /// The brand and family parts refer to VFA, so the FROM must include it.
        /// </summary>
        public string RetornaSqlModelo1(CacMovimentoMarketShareConsultaMovimentoRequest request, string campoEmpresa, string campoRevenda)
        {
            string ret = "";
            ret += RetornaSqlSelRegistroEmpresasRevendas(request, campoEmpresa, campoRevenda);
            ret += RetornaSqlSelRegistroMarca(request.SelRegistroMarca!);
            ret += RetornaSqlSelRegistroFamilia(request.SelRegistroFamilia!);
            return ret;
        }
        /// <summary>
        /// Date range on the given column plus the FVE.USUARIO seller filter, so the FROM must
        /// include FAT_VENDEDOR as FVE.
        /// </summary>
        public string RetornaSqlModelo2(CacMovimentoMarketShareConsultaMovimentoRequest request, string campoData)
        {
            string ret = "";
            ret += RetornaSqlDataInicialBetweenDataFinal(campoData);
            ret += RetornaSqlSelRegistroVendedor(request.SelRegistroVendedor!);

            return ret;
        }
        /// <summary>
        /// Lost-sale filters: the period by the chosen date, the excluded motives, the
        /// confirmed-only option and the forwarded-user seller filter.
        /// </summary>
        private string RetornaSqlModelo3(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string ret = "";
            ret += RetornaSqlOpcaoSelecaoVendaPerdida(request.OpcaoSelecaoVendaPerdida);
            ret += RetornaSqlSelRegistroMotivosVendaPerdidaNaoDevemSerSelecionados(request.Parametros.SelRegistroMotivosVendaPerdidaNaoDevemSerSelecionados!);
            ret += RetornaSqlConsiderarSomenteVendasPerdidasConfirmadas(request.ConsiderarSomenteVendasPerdidasConfirmadas);
            ret += RetornaSqlSelRegistroVendedorVendaPerdida(request.SelRegistroVendedor!);

            return ret;
        }
        /// <summary>
        /// Realized-sale period on FMC.DTA_ENTRADA_SAIDA, plus the seller filter through an exists
        /// subquery.
        /// </summary>
        private string RetornaSqlModelo4(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string ret = "";
            ret += RetornaSqlDataInicialBetweenDataFinal("FMC.DTA_ENTRADA_SAIDA");
            ret += RetornaSqlSelRegistroVendedorVendaRealizada(request.SelRegistroVendedor!);

            return ret;
        }
        /// <summary>
        /// Direct-sale period on VEI.DTA_VENDA, plus the seller filter through an exists subquery.
        /// </summary>
        private string RetornaSqlModelo5(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string ret = "";
            ret += RetornaSqlDataInicialBetweenDataFinal("VEI.DTA_VENDA");
            ret += RetornaSqlSelRegistroVendedorVendaDireta(request.SelRegistroVendedor!);

            return ret;
        }
        /// <summary>
        /// WHERE clause for lost sales: contacts with SITUACAO 'F', ORIGEM 'V' and RESULTADO 'P',
        /// joined to their providencias of TIPO_PROVIDENCIA 'F', plus the company/branch, brand,
        /// family and lost-sale filters. It begins with where, so callers append further joins as
        /// and-conditions.
        /// </summary>
        private string RetornaSqlVendaPerdida2(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string ret = @" where CCO.SITUACAO = 'F'
                              and CCO.ORIGEM = 'V'
                              and CCO.RESULTADO = 'P'
                              and CPR.EMPRESA = CCO.EMPRESA
                              and CPR.REVENDA = CCO.REVENDA
                              and CPR.CONTATO = CCO.CONTATO
                              and CPR.TIPO_PROVIDENCIA = 'F' ";
            ret += RetornaSqlModelo1(request, "CCO.EMPRESA", "CCO.REVENDA");
            ret += RetornaSqlModelo3(request);

            return ret;
        }
        /// <summary>
        /// FROM and WHERE for direct sales. Vehicles need a DTA_NOTIFICACAO_CREDITO, a VD seller
        /// and TIPO_VENDA D, F or N, and are linked through the proposal to the contact and its
        /// customer. GER_REVENDA supplies the NOME_FANTASIA that the select head uses as
        /// Concorrente.
        /// </summary>
        private string RetornaSqlVendaDireta2(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string ret = @" from VEI_VEICULO VEI,
                                  GER_REVENDA REV,
                                  VEI_MODELO VMO,
                                  VEI_FAMILIA VFA JOIN GER_MARCA GM ON GM.MARCA = VFA.MARCA,
                                  VEI_PROPOSTA VPR,
                                  CAC_CONTATO CCO,
                                  FAT_CLIENTE FCL left outer join FAT_PESSOA_FISICA FPF on (FCL.CLIENTE = FPF.CLIENTE)
                                                  left outer join FAT_PESSOA_JURIDICA FPJ on (FCL.CLIENTE = FPJ.CLIENTE)
                            where VEI.DTA_NOTIFICACAO_CREDITO is not null
                              and VEI.VENDEDOR_VD is not null
                              and VEI.TIPO_VENDA in ('D','F','N')
                              and REV.EMPRESA = VEI.EMPRESA
                              and REV.REVENDA = VEI.REVENDA_ORIGEM
                              and VMO.EMPRESA = VEI.EMPRESA
                              and VMO.MODELO = VEI.MODELO
                              and VFA.EMPRESA = VMO.EMPRESA
                              and VFA.FAMILIA = VMO.FAMILIA
                              and VPR.EMPRESA_VEICULO = VEI.EMPRESA
                              and VPR.VEICULO = VEI.VEICULO
                              and CCO.EMPRESA = VPR.EMPRESA
                              and CCO.REVENDA = VPR.REVENDA
                              and CCO.CONTATO = VPR.CONTATO
                              and FCL.CLIENTE = CCO.CLIENTE ";
            ret += RetornaSqlModelo1(request, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM");
            ret += RetornaSqlModelo5(request);

            return ret;
        }
        /// <summary>
        /// WHERE for lost contacts without any interest row; the not exists keeps only contacts
        /// with no CAC_INTERESSE entry. Only the company/branch filter is applied, because the
        /// brand and family filters need VFA, which this branch does not join.
        /// </summary>
        private string RetornaSqlVendasPerdidasSemInteresse2(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string ret = @" where CCO.SITUACAO = 'F'
                              and CCO.ORIGEM = 'V'
                              and CCO.RESULTADO = 'P'
                              and CPR.EMPRESA = CCO.EMPRESA
                              and CPR.REVENDA = CCO.REVENDA
                              and CPR.CONTATO = CCO.CONTATO
                              and not exists (select CIN.CONTATO
                                                from CAC_INTERESSE CIN
                                               where CIN.EMPRESA = CCO.EMPRESA
                                                 and CIN.REVENDA = CCO.REVENDA
                                                 and CIN.CONTATO = CCO.CONTATO)
                              and CPR.TIPO_PROVIDENCIA = 'F' ";
            ret += RetornaSqlSelRegistroEmpresasRevendas(request, "CCO.EMPRESA", "CCO.REVENDA");
            ret += RetornaSqlModelo3(request);

            return ret;
        }
        /// <summary>
        /// FROM and WHERE for realized sales: invoices with STATUS 'F' and their vehicles with
        /// NOVO_USADO 'N', with model, family, brand, transaction type, origin branch and customer.
        /// The text ends inside the open transaction-type group, which the next call closes. It
        /// then adds the origin company/branch, brand, family, date and seller filters.
        /// </summary>
        private string RetornaSqlVendaRealizada2(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string ret = @"  from FAT_MOVIMENTO_CAPA FMC,
                                  FAT_MOVIMENTO_VEICULO FMV,
                                  VEI_VEICULO VEI,
                                  VEI_MODELO VMO, 
                                  VEI_FAMILIA VFA JOIN GER_MARCA GM ON GM.MARCA = VFA.MARCA,
                                  FAT_TIPO_TRANSACAO TTR,
                                  GER_REVENDA REV,
                                  FAT_CLIENTE FCL left outer join FAT_PESSOA_JURIDICA FPJ on FCL.CLIENTE = FPJ.CLIENTE
                                                  left outer join FAT_PESSOA_FISICA FPF on FCL.CLIENTE = FPF.CLIENTE
                            where FMC.STATUS = 'F'
                              and FMV.EMPRESA = FMC.EMPRESA
                              and FMV.REVENDA = FMC.REVENDA
                              and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                              and FMV.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                              and FMV.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                              and FMV.CONTADOR = FMC.CONTADOR
                              and VEI.EMPRESA = FMV.EMPRESA
                              and VEI.VEICULO = FMV.VEICULO
                              and VEI.NOVO_USADO = 'N'
                              and TTR.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                              and VMO.EMPRESA = VEI.EMPRESA
                              and VMO.MODELO = VEI.MODELO
                              and VFA.EMPRESA = VMO.EMPRESA
                              and VFA.FAMILIA = VMO.FAMILIA
                              and FCL.CLIENTE = FMC.CLIENTE
                              and REV.EMPRESA = FMC.EMPRESA_ORIGEM
                              and REV.REVENDA = FMC.REVENDA_ORIGEM
                              and ((TTR.TIPO = 'S' and TTR.SUBTIPO_TRANSACAO = 'N') ";
            ret += RetornaSqlSelRegistroTransacoesDevolucaoDevemSerSelecionadas(request.Parametros.SelRegistroTransacoesDevolucaoDevemSerSelecionadas!);
            ret += RetornaSqlModelo1(request, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM");
            ret += RetornaSqlModelo4(request);

            return ret;
        }
        /// <summary>
        /// Filters for the NaoParticipou origin on the CMS columns. The seller part refers to FVE,
        /// which each caller left-joins.
        /// </summary>
        private string RetornaSqlModelo6(CacMovimentoMarketShareConsultaMovimentoRequest request)
        {
            string ret = "";
            ret += RetornaSqlModelo1(request, "CMS.EMPRESA", "CMS.REVENDA");
            ret += RetornaSqlModelo2(request, "CMS.DTA_LANCAMENTO");

            return ret;
        }
        /// <summary>
        /// Select head and signed ramo columns for realized sales; the comma between them is added
        /// here.
        /// </summary>
        private string RetornaSqlModelo7()
        {
            string ret = $@" {RetornaSqlVendaRealizada1},
                       {RetornaSqlRamosProfissoesTipo2()} ";

            return ret;
        }
        /// <summary>
        /// Select head and count-one ramo columns for direct sales, with the separating comma added
        /// here.
        /// </summary>
        private string RetornaSqlModelo8()
        {
            string ret = $@"  {RetornaSqlVendaDireta1},
                        {RetornaSqlRamosProfissoesTipo1("1")} ";

            return ret;
        }
    }
}
