using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.Data;
using MelveLin.ExceptionManager;

namespace MelveLin.Application.Gerencial
{
    /// <summary>
    /// Module for GER_META_CUSTO_DEP_ORI rows: the share of a department target assigned to each
    /// financial origin of a company and branch.
    /// </summary>
    public class GerMetaCustoDepOriModulo : BaseModulo
    {
        private readonly FuncoesGerais funcoesGerais;
        public GerMetaCustoDepOriModulo() : this(null)
        {
            funcoesGerais = new FuncoesGerais();
        }

        public GerMetaCustoDepOriModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais(DbContext);
        }

        #region OBTER LISTA DE GER_META_CUSTO_DEP_ORI

        /// <summary>
        /// Obtem informações das tabelas GER_META_CUSTO_DEP_ORI
        /// </summary>
        /// <param name="filtro">Dados para efetuar um filtro na consulta (razão, código...)</param>
        /// <param name="transaction">Transaction opcional para realizar consulta (deve ser passado quando estiver dentro de alguma transaction para não dar deadlock)</param>
        /// <returns>Retorna informações das tabelas GER_META_CUSTO_DEP_ORI</returns>
        public List<GerMetaCustoDepOriResult> ObterListaGerMetaCustoDepOri(GerMetaCustoDepOriRequest filtro, IDbTransaction transaction = null)
        {
            // Parameters are bound from the filter object, so every :Name appended in
            // SqlObterLista must be a property of GerMetaCustoDepOriRequest.
            return DbContext.ObterLista<GerMetaCustoDepOriResult>(SqlObterLista(filtro), filtro, transaction);
        }
        /// <summary>
        /// Obtem informações das tabelas GER_META_CUSTO_DEP_ORI paginada
        /// </summary>
        /// <param name="request">Objeto com definições de paginação, filtro, ordenação e dados adicionais</param>
        /// <returns>Lista paginada com todos os registros da consulta</returns>
        public SQLPaginacaoResultado<GerMetaCustoDepOriResult> ObterListaPaginadaGerMetaCustoDepOri(SQLPaginacaoRequest<GerMetaCustoDepOriFiltro, GerMetaCustoDepOriRequest> request)
        {
            return new SQLPaginacao().SQLPaginationExecute<GerMetaCustoDepOriFiltro, GerMetaCustoDepOriRequest, GerMetaCustoDepOriResult>(request, SqlObterLista(request.DadosAdicionais), true, "GMCDO.ORIGEM");
        }

        /// <summary>
        /// The INNER JOIN to FIN_ORIGEM drops shares whose origin has no row for the same company
        /// and branch, so such shares are neither listed nor seen by the duplicate check or by
        /// copying.
        /// </summary>
        private string SqlObterLista(GerMetaCustoDepOriRequest filtro)
        {
            var query = @"SELECT GMCDO.ID Id,
						       GMCDO.ID_GER_META_CUSTO_DEP IdGerMetaCustoDep,
					           GMCDO.EMPRESA Empresa,
						       GMCDO.REVENDA Revenda,
						       GMCDO.ORIGEM Origem,
						       GMCDO.PECENTUAL_META PecentualMeta,
						       FO.DES_ORIGEM DesOrigem
					      FROM GER_META_CUSTO_DEP_ORI GMCDO
					    INNER JOIN FIN_ORIGEM FO ON (FO.EMPRESA = GMCDO.EMPRESA and FO.REVENDA = GMCDO.REVENDA and FO.ORIGEM = GMCDO.ORIGEM)
                         WHERE 1 = 1 ";

            // Null or zero on optional filters means no filter; a request with only
            // IdGerMetaCustoDep set lists all shares of one target.
            if (filtro.IdGerMetaCustoDep != null && filtro.IdGerMetaCustoDep > 0)
            {
                query += " and GMCDO.ID_GER_META_CUSTO_DEP = :IdGerMetaCustoDep";
            }
            if (filtro.Empresa > 0)
            {
                query += " and GMCDO.EMPRESA = :Empresa";
            }
            if (filtro.Revenda > 0)
            {
                query += " and GMCDO.REVENDA = :Revenda";
            }
            if (filtro.Origem != null && filtro.Origem > 0)
            {
                query += " and GMCDO.ORIGEM = :Origem";
            }
            // A zero share cannot be used as a filter value because it is treated the same as no
            // value.
            if (filtro.PecentualMeta != null && filtro.PecentualMeta > 0)
            {
                query += " and GMCDO.PECENTUAL_META = :PecentualMeta";
            }

            return query;
        }

        #endregion
        #region OBTER REGISTO

        /// <summary>
        /// Obtem um registro da tabela GER_META_CUSTO_DEP_ORI, passando todos os parâmetros do identificador do registro
        /// </summary>
        /// <param name="identificadorRegistro">Objeto contendo todos os parâmetros do identificador (ex: cnpj do contato e código do contato para identificar o contato)</param>
        /// <param name="transaction">Transaction opcional para realizar consulta (deve ser passado quando estiver dentro de alguma transaction para não dar deadlock)</param>
        /// <returns>Retorna o objeto GER_META_CUSTO_DEP_ORI com todas as propriedades determinadas na model</returns>
        public GerMetaCustoDepOriModel ObterRegistroGerMetaCustoDepOri(GerMetaCustoDepOriBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
						ID Id,
						ID_GER_META_CUSTO_DEP IdGerMetaCustoDep,
						EMPRESA Empresa,
						REVENDA Revenda,
						ORIGEM Origem,
						PECENTUAL_META PecentualMeta
					FROM GER_META_CUSTO_DEP_ORI 
					WHERE 
						ID = :Id";

            var registroRetorno = DbContext.Obter<GerMetaCustoDepOriModel>(query, identificadorRegistro, transaction);

            return registroRetorno;
        }

        #endregion
        #region CRIAR REGISTRO

        /// <summary>
        /// Cria um registro na tabela da model GER_META_CUSTO_DEP_ORI
        /// </summary>
        /// <param name="registro">Obtem as informações do registro que está sendo manipulado</param>
        /// <param name="transaction">Objeto opcional para definir uma transação (se vazio o sistema criará uma conexão própria)</param>
        public string CriaRegistroGerMetaCustoDepOri(GerMetaCustoDepOriModel registro, IDbTransaction transaction = null)
        {
            // One share per origin within a target: company, branch, target Id and origin together
            // must not already exist.
            var filtroValidacao = new GerMetaCustoDepOriRequest();
            filtroValidacao.Empresa = registro.Empresa;
            filtroValidacao.Revenda = registro.Revenda;
            filtroValidacao.IdGerMetaCustoDep = registro.IdGerMetaCustoDep;
            filtroValidacao.Origem = registro.Origem;

            // The percentage is left out of the check, so the same origin with a different share
            // still counts as a duplicate.
            if (ObterListaGerMetaCustoDepOri(filtroValidacao, transaction)?.Count > 0)
            {
                throw new BeltaroParametrosRequestInvalidos("Registro já existe.");
            }

            // The Id is taken inside the transaction, so if a later insert fails and the
            // transaction is rolled back, the number goes back with it.
            registro.Id = funcoesGerais.BuscaProximoNumeroTran(1, 1, "GER_META_CUSTO_DEP_ORI", "ID", 1, "", 0, transaction);

            var query = @"INSERT INTO GER_META_CUSTO_DEP_ORI (
					ID,
					ID_GER_META_CUSTO_DEP,
					EMPRESA,
					REVENDA,
					ORIGEM,
					PECENTUAL_META)
					VALUES (
					:Id,
					:IdGerMetaCustoDep,
					:Empresa,
					:Revenda,
					:Origem,
					:PecentualMeta)";

            // Returns a message instead of throwing when no row is inserted; callers that need the
            // outcome must read the text.
            if (DbContext.Execute(query, registro, transaction: transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }
        /// <summary>
        /// Cria um registro na tabela da model GER_META_CUSTO_DEP_ORI
        /// </summary>
        /// <param name="IdGerMetaCustoDepAnterior">Informa o ID do GER_META_CUSTO_DEP anterior</param>
        /// <param name="IdGerMetaCustoDepNovo">Informa o ID do GER_META_CUSTO_DEP novo</param>
        /// <param name="transaction">Objeto opcional para definir uma transação (se vazio o sistema criará uma conexão própria)</param>
        public void DuplicaRegistrosGerMetaCustoDepOri(long IdGerMetaCustoDepAnterior, long IdGerMetaCustoDepNovo, IDbTransaction transaction = null)
        {
            // Reads the shares of the source target and inserts each one again under the new
            // target Id, with a fresh Id and the same origin and percentage.
            var filtro = new GerMetaCustoDepOriRequest();
            filtro.IdGerMetaCustoDep = IdGerMetaCustoDepAnterior;
            var listaGerMetaCustoDepOri = ObterListaGerMetaCustoDepOri(filtro, transaction);
            // Each copy goes through the normal create path with its duplicate check; an empty
            // source list copies nothing and raises no error.
            foreach (var gerMetaCustoDepOri in listaGerMetaCustoDepOri)
            {
                gerMetaCustoDepOri.IdGerMetaCustoDep = IdGerMetaCustoDepNovo;
                CriaRegistroGerMetaCustoDepOri(gerMetaCustoDepOri, transaction);
            }
        }

        #endregion
        #region ATUALIZAR REGISTRO

        /// <summary>
        /// Atualiza um registro no banco pelos valores da model GER_META_CUSTO_DEP_ORI
        /// </summary>
        /// <param name="registro">Obtem as informações do registro que está sendo manipulado</param>
        /// <param name="identificadorRegistro">Objeto contendo todos os parâmetros do identificador do registro na sua chave única</param>
        /// <param name="transaction">Objeto opcional para definir uma transação (se vazio o sistema criará uma conexão própria)</param>
        public string AlteraRegistroGerMetaCustoDepOri(GerMetaCustoDepOriModel registro, GerMetaCustoDepOriBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var query = @"UPDATE GER_META_CUSTO_DEP_ORI SET 
						ID = :Id,
						ID_GER_META_CUSTO_DEP = :IdGerMetaCustoDep,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ORIGEM = :Origem,
						PECENTUAL_META = :PecentualMeta
					WHERE
						ID = :OriginalId";
            try
            {
                // The update matches on OriginalId, so ID can be changed in the same statement; if
                // no row matches, a message is returned instead of an exception.
                if (DbContext.Execute(query, new GerMetaCustoDepOriUpdateModel(registro, identificadorRegistro), transaction: transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'GER_META_CUSTO_DEP_ORI'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." +e, "");
            }
        }

        #endregion
        #region EXCLUIR REGISTRO
        /// <summary>
        /// Exclui um registro de acordo com o ID da tabela GER_META_CUSTO_DEP_ORI
        /// </summary>
        /// <param name="id">ID da tabela GER_META_CUSTO_DEP_ORI</param>
        /// <param name="transaction">Objeto opcional para definir uma transação (se vazio o sistema criará uma conexão própria)</param>
        /// <returns>Retorna uma mensagem com o resultado da operação</returns>
        public string ExcluiRegistroGerMetaCustoDepOri(long id, IDbTransaction transaction = null)
        {
            var query = @"DELETE FROM GER_META_CUSTO_DEP_ORI WHERE ID = :Id";

            try
            {
                int rowsAffected = DbContext.Execute(query, new GerMetaCustoDepOriModel() { Id = id }, transaction: transaction);

                if (rowsAffected > 0)
                    return rowsAffected.ToString() + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'GER_META_CUSTO_DEP_ORI'." + e);
            }
        }
        /// <summary>
        /// Exclui um registros da tabela GER_META_CUSTO_DEP_ORI buscando pelo campo idGerMetaCustoDep
        /// </summary>
        public string ExcluiRegistroGerMetaCustoDepOriPeloIdGerMetaCustoDep(long idGerMetaCustoDep, IDbTransaction transaction = null)
        {
            // Removes every share of one target; the parent delete calls it first, and no error is
            // raised when the target has none.
            var query = @"DELETE FROM GER_META_CUSTO_DEP_ORI WHERE ID_GER_META_CUSTO_DEP = :idGerMetaCustoDep";

            try
            {
                // The anonymous object's property name must match the :idGerMetaCustoDep
                // placeholder for the value to bind.
                int rowsAffected = DbContext.Execute(query, new {idGerMetaCustoDep}, transaction: transaction);

                if (rowsAffected > 0)
                    return rowsAffected.ToString() + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'GER_META_CUSTO_DEP_ORI' pelo ID_GER_META_CUSTO_DEP." + e);
            }
        }
        #endregion
    }
}
