using MelveLin.DTO.Models.Gerencial;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.Data;

namespace MelveLin.Application.Gerencial
{
    /// <summary>
    /// Module for GER_META_CUSTO_DEP rows: one cost target per company, branch, department and
    /// month, stored with its ANO_MES as a yyyyMM number.
    /// </summary>
    public class GerMetaCustoDepModulo : BaseModulo
    {
        /// <summary>
        /// Used to copy and delete the origin shares that belong to a target, so both tables change
        /// through the same context.
        /// </summary>
        private readonly GerMetaCustoDepOriModulo gerMetaCustoDepOriModulo;
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// The parameterless constructor chains to the context constructor with null, which builds
        /// both helpers on this module's own context.
        /// </summary>
        public GerMetaCustoDepModulo() : this(null)
        {
        }

        /// <summary>
        /// Both helpers get the same DbContext, so an IDbTransaction passed to this module also
        /// works in their calls.
        /// </summary>
        public GerMetaCustoDepModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {
	        gerMetaCustoDepOriModulo = new GerMetaCustoDepOriModulo(DbContext);
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        #region OBTER LISTA DE GER_META_CUSTO_DEP

        /// <summary>
        /// Obtem informações das tabelas GER_META_CUSTO_DEP
        /// </summary>
        /// <param name="filtro">Dados para efetuar um filtro na consulta (razão, código...)</param>
        /// <param name="transaction">Transaction opcional para realizar consulta (deve ser passado quando estiver dentro de alguma transaction para não dar deadlock)</param>
        /// <returns>Retorna informações das tabelas GER_META_CUSTO_DEP</returns>
        public List<GerMetaCustoDepResult> ObterListaGerMetaCustoDep(GerMetaCustoDepRequest filtro, IDbTransaction transaction = null)
        {
            // The filter object supplies both the SQL text and the bound parameters, so every
            // :Name used in SqlObterLista must exist as a property on GerMetaCustoDepRequest.
            return DbContext.ObterLista<GerMetaCustoDepResult>(SqlObterLista(filtro), filtro, transaction);
        }
        /// <summary>
        /// Obtem informações das tabelas GER_META_CUSTO_DEP paginada
        /// </summary>
        /// <param name="request">Objeto com definições de paginação, filtro, ordenação e dados adicionais</param>
        /// <returns>Lista paginada com todos os registros da consulta</returns>
        public SQLPaginacaoResultado<GerMetaCustoDepResult> ObterListaPaginadaGerMetaCustoDep(SQLPaginacaoRequest<GerMetaCustoDepFiltro, GerMetaCustoDepRequest> request)
        {
            // Paging wraps the same SQL as the plain list and sorts by department by default, so
            // filter changes in SqlObterLista apply to both.
            return new SQLPaginacao().SQLPaginationExecute<GerMetaCustoDepFiltro, GerMetaCustoDepRequest, GerMetaCustoDepResult>(request, SqlObterLista(request.DadosAdicionais), true, "GMCD.DEPARTAMENTO");
        }

        /// <summary>
        /// Builds the list SQL; "WHERE 1 = 1" lets every optional filter be appended with a leading
        /// "and".
        /// </summary>
        public string SqlObterLista(GerMetaCustoDepRequest filtro)
        {
            // The LEFT JOIN sums each target's origin shares into PercentualTotal, which stays
            // null for a target that has no shares.
            var query = @"SELECT GMCD.ID Id,
						       GMCD.EMPRESA Empresa,
						       GMCD.REVENDA Revenda,
						       GMCD.DEPARTAMENTO Departamento,
						       GMCD.ANO_MES AnoMes,
						       GMCD.CALCULO_SOBRE CalculoSobre,
                               GD.NOME NomeDepartamento,
                               GMCDO.PercentualTotal
					      FROM GER_META_CUSTO_DEP GMCD
                         INNER JOIN GER_DEPARTAMENTO GD ON (GMCD.EMPRESA = GD.EMPRESA AND GMCD.REVENDA = GD.REVENDA AND GMCD.DEPARTAMENTO = GD.DEPARTAMENTO)
                          LEFT JOIN (SELECT SUM(COALESCE(GMCDO.PECENTUAL_META,0)) PercentualTotal,
                                            GMCDO.ID_GER_META_CUSTO_DEP
                                       FROM GER_META_CUSTO_DEP_ORI GMCDO
                                      GROUP BY GMCDO.ID_GER_META_CUSTO_DEP
                               ) GMCDO ON (GMCDO.ID_GER_META_CUSTO_DEP = GMCD.ID)
                         WHERE 1 = 1 ";

            // Zero or negative company and branch values mean no filter, so a request with none of
            // these set lists all companies.
            if (filtro.Empresa > 0)
            {
                query += " and GMCD.EMPRESA = :Empresa";
            }
            if (filtro.Revenda > 0)
            {
                query += " and GMCD.REVENDA = :Revenda";
            }
            if (filtro.Departamento != null && filtro.Departamento > 0)
            {
                query += " and GMCD.DEPARTAMENTO = :Departamento";
            }
            // Months are written into the SQL as yyyyMM numbers, not bound: 2024-03-15 to
            // 2024-05-01 gives BETWEEN 202403 and 202405. The day is ignored.
            if (filtro.AnoMesIni != null && filtro.AnoMesFim != null)
            {
                query += $" and GMCD.ANO_MES BETWEEN {filtro.AnoMesIni.Value.ToString("yyyyMM")} and {filtro.AnoMesFim.Value.ToString("yyyyMM")} ";
            }
            else if (filtro.AnoMesIni != null)
            {
                // With only one end of the range, the filter matches that single month exactly
                // rather than an open range.
                query += " and GMCD.ANO_MES = " + filtro.AnoMesIni.Value.ToString("yyyyMM") + " ";
            }
            else if (filtro.AnoMesFim != null)
            {
                query += " and GMCD.ANO_MES = " + filtro.AnoMesFim.Value.ToString("yyyyMM") + " ";
            }
            if (filtro.CalculoSobre != null)
            {
                query += " and GMCD.CALCULO_SOBRE = :CalculoSobre";
            }

            return query;
        }

        #endregion
        #region OBTER REGISTO

        /// <summary>
        /// Obtem um registro da tabela GER_META_CUSTO_DEP, passando todos os parâmetros do identificador do registro
        /// </summary>
        /// <param name="identificadorRegistro">Objeto contendo todos os parâmetros do identificador (ex: cnpj do contato e código do contato para identificar o contato)</param>
        /// <param name="transaction">Transaction opcional para realizar consulta (deve ser passado quando estiver dentro de alguma transaction para não dar deadlock)</param>
        /// <returns>Retorna o objeto GER_META_CUSTO_DEP com todas as propriedades determinadas na model</returns>
        public GerMetaCustoDepModel ObterRegistroGerMetaCustoDep(GerMetaCustoDepBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						DEPARTAMENTO Departamento,
						ANO_MES AnoMes,
						CALCULO_SOBRE CalculoSobre
					FROM GER_META_CUSTO_DEP 
					WHERE 
						ID = :Id";

            var registroRetorno = DbContext.Obter<GerMetaCustoDepModel>(query, identificadorRegistro, transaction);

            return registroRetorno;
        }

        #endregion
        #region CRIAR REGISTRO

        /// <summary>
        /// Cria um registro na tabela da model GER_META_CUSTO_DEP
        /// </summary>
        /// <param name="registro">Obtem as informações do registro que está sendo manipulado</param>
        /// <param name="transaction">Objeto opcional para definir uma transação (se vazio o sistema criará uma conexão própria)</param>
        public GerMetaCustoDepModelRequest CriaRegistroGerMetaCustoDep(GerMetaCustoDepModelRequest registro, IDbTransaction transaction = null)
        {
            // The request overload delegates to the model overload, then copies the new Id back so
            // the caller gets the request it sent with its key set.
            var registroBD = CriaRegistroGerMetaCustoDep(new GerMetaCustoDepModel(registro), transaction);
            registro.Id = registroBD.Id;

            return registro;
        }
		/// <summary>
        /// Cria um registro na tabela da model GER_META_CUSTO_DEP
        /// </summary>
        /// <param name="registro">Obtem as informações do registro que está sendo manipulado</param>
        /// <param name="transaction">Objeto opcional para definir uma transação (se vazio o sistema criará uma conexão própria)</param>
        public GerMetaCustoDepModel CriaRegistroGerMetaCustoDep(GerMetaCustoDepModel registro, IDbTransaction transaction = null)
        {
		    // The duplicate check reuses the list query with only the start month set, which
		    // becomes an exact month match for this company, branch and department.
		    var gerMetaCustoDepRequest = new GerMetaCustoDepRequest
		    {
			    Empresa = registro.Empresa, 
			    Revenda = registro.Revenda,
			    Departamento = registro.Departamento,
			    AnoMesIni = new DateTime(registro.AnoMes.ToString().Substring(0, 4).ToInt(), registro.AnoMes.ToString().Substring(4, 2).ToInt(), 1)
		    };

            // The check runs inside the same transaction so it sees rows written earlier in that
            // transaction, such as a copy made just before.
            if (ObterListaGerMetaCustoDep(gerMetaCustoDepRequest, transaction)?.Count > 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Registro já existe para o ano mês informado.");
            }

            // The next Id is fetched inside the transaction so that a rollback also discards it
            // with the insert.
            registro.Id = funcoesGerais.BuscaProximoNumeroTran(1, 1, "GER_META_CUSTO_DEP", "ID", 1, "", 0, transaction);

            var query = @"INSERT INTO GER_META_CUSTO_DEP (
					ID,
					EMPRESA,
					REVENDA,
					DEPARTAMENTO,
					ANO_MES,
					CALCULO_SOBRE)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Departamento,
					:AnoMes,
					:CalculoSobre)";

            DbContext.Execute(query, registro, transaction: transaction);
            return registro;
        }
        /// <summary>
        /// Duplica um registro na tabela da model GER_META_CUSTO_DEP e GER_META_CUSTO_DEP_ORI
        /// Pelo Id da GerMetaCustoDep
        /// </summary>
        /// <param name="registro">Obtem as informações do registro que está sendo manipulado</param>
        /// <param name="transaction">Objeto opcional para definir uma transação (se vazio o sistema criará uma conexão própria)</param>
        public GerMetaCustoDepModel DuplicarRegistroGerMetaCustoDep(DuplicarGerMetaCustoDepRequest registro, IDbTransaction transaction = null)
        {
            // Ids of zero or less are rejected before any database read.
            if (registro.Id <= 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Id do registro a ser duplicado não informado.");
            }

            var registroAntigo = ObterRegistroGerMetaCustoDep(new GerMetaCustoDepBaseModel() { Id = registro.Id }, transaction);
            if (registroAntigo == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Registro não encontrado pelo Id informado.");
            }
            // Only the month changes on the read record; company, branch, department and
            // CalculoSobre carry over to the copy.
            registroAntigo.AnoMes = registro.AnoMes.ToString("yyyyMM").ToInt();
            // Creation applies the one-per-month rule, so copying into a month that already has
            // this department's target throws and no shares are copied.
            var registroNovo = CriaRegistroGerMetaCustoDep(registroAntigo, transaction);

            // Shares are copied after the new parent exists, using the old and new Ids, so they
            // point at the new target.
            gerMetaCustoDepOriModulo.DuplicaRegistrosGerMetaCustoDepOri(registro.Id, registroNovo.Id, transaction);
            return registroNovo;
        }

        #endregion
        #region ATUALIZAR REGISTRO

        /// <summary>
        /// Atualiza um registro no banco pelos valores da model GER_META_CUSTO_DEP
        /// </summary>
        /// <param name="registro">Obtem as informações do registro que está sendo manipulado</param>
        /// <param name="identificadorRegistro">Objeto contendo todos os parâmetros do identificador do registro na sua chave única</param>
        /// <param name="transaction">Objeto opcional para definir uma transação (se vazio o sistema criará uma conexão própria)</param>
        public string AlteraRegistroGerMetaCustoDep(GerMetaCustoDepModelRequest registro, GerMetaCustoDepBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"UPDATE GER_META_CUSTO_DEP SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						DEPARTAMENTO = :Departamento,
						ANO_MES = :AnoMes,
						CALCULO_SOBRE = :CalculoSobre
					WHERE
						ID = :OriginalId";
            try
            {
                // Rows are matched by OriginalId while ID is also set, so the update can change
                // the key itself; zero matched rows returns a message rather than an error.
                if (DbContext.Execute(query, new GerMetaCustoDepUpdateModel(registro, identificadorRegistro), transaction: transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'GER_META_CUSTO_DEP'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e, "");
            }
        }

        #endregion
        #region EXCLUIR REGISTRO
        /// <summary>
        /// Exclui um registro de acordo com o ID da tabela GER_META_CUSTO_DEP
        /// </summary>
        /// <param name="id">ID da tabela GER_META_CUSTO_DEP</param>
        /// <param name="transaction">Objeto opcional para definir uma transação (se vazio o sistema criará uma conexão própria)</param>
        /// <returns>Retorna uma mensagem com o resultado da operação</returns>
        public string ExcluiRegistroGerMetaCustoDep(long id, IDbTransaction transaction = null)
        {
	        // Child shares are deleted first so the parent delete does not leave rows in
	        // GER_META_CUSTO_DEP_ORI pointing at a missing target.
	        gerMetaCustoDepOriModulo.ExcluiRegistroGerMetaCustoDepOriPeloIdGerMetaCustoDep(id, transaction);
			var query = @"DELETE FROM GER_META_CUSTO_DEP WHERE ID = :Id";

            try
            {
                int rowsAffected = DbContext.Execute(query, new GerMetaCustoDepModel() { Id = id }, transaction: transaction);

                if (rowsAffected > 0)
                    return rowsAffected.ToString() + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'GER_META_CUSTO_DEP'." + e);
            }
        }
        #endregion
    }
}
