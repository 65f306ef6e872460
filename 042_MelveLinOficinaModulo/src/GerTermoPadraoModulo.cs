/*
 * Reads and writes rows of the GER_TERMO_PADRAO table, each holding an id, company and reseller
 * numbers, a description and a term text, scoped by an Empresa and Revenda pair. Queries bind
 * colon-prefixed named parameters through the shared DbContext, optionally inside a caller's
 * transaction. AlterarTermoPadraoAutoshop is the save entry point: it looks the row up, then
 * inserts through CriaTermoPadraoAutoshop or updates through AtualizaListaTermoPadraoAutoshop, and
 * commits or rolls back itself. Paged listing reuses the SELECT from GetSQLTermoPadrao, and a
 * selection component is filled from a separate id and description query.
 */
#region

using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

#endregion

namespace MelveLin.Oficina.Modulo;

public class GerTermoPadraoModulo : BaseModulo
{
    /// <summary>
    /// Chains to the other constructor, passing a null context on to BaseModulo.
    /// </summary>
    public GerTermoPadraoModulo() : this(null)
    {
    }

    public GerTermoPadraoModulo(IMelveLinDbContext dbContext) : base(dbContext)
    {
    }
    
    /// <summary>
    /// The SQL aliases map each column onto the GerTermoPadraoModel property of the same name,
    /// including the DECRICAO spelling.
    /// </summary>
    public List<GerTermoPadraoModel> RetornaListaTermoPadraoAutoshop(int Empresa, int Revenda, IDbTransaction transaction = null)
        {
            var sql = @$"SELECT 
						GTP.ID Id,
						GTP.EMPRESA Empresa,
						GTP.REVENDA Revenda,
						GTP.DECRICAO Decricao,
						GTP.TERMO Termo
					FROM GER_TERMO_PADRAO GTP
                    WHERE GTP.EMPRESA = :Empresa 
                        AND GTP.REVENDA = :Revenda ";

            return this.DbContext.ObterLista<GerTermoPadraoModel>(sql, new
            {
                Empresa,
                Revenda
            }, transaction);
        }
        public string AlterarTermoPadraoAutoshop(GerTermoPadraoModel registro, IDbTransaction transaction = null)
        {
            // When no transaction is passed, one is begun here; a transaction passed in by the
            // caller is also committed or rolled back by this method.
            if (transaction == null)
                transaction = DbContext.BeginTrasaction();

            if (registro == null)
                throw new BeltaroException("Registro não informado!",
                    statusCode: 412);


            // The lookup matches Empresa, Revenda and Id together; for a record with Id 5, Empresa
            // 1 and Revenda 2 and no such row, the result is null and the insert path runs.
            var dadosBanco = RetornaRegistroTermoPadraoAutoshop(registro.Empresa, registro.Revenda, registro.Id, transaction);

            try
            {
                if (dadosBanco == null)
                {
                    var retorno = CriaTermoPadraoAutoshop(registro, transaction);
                    DbContext.CommitTransaction(transaction);
                    return retorno;
                }
                else
                {
                    var retorno = AtualizaListaTermoPadraoAutoshop(registro, transaction);
                    DbContext.CommitTransaction(transaction);
                    return retorno;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the insert or update, including the BeltaroException the
                // update raises, rolls the transaction back and is rethrown with status 412 and
                // the full exception text appended.
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException($"Erro ao inserir registro na tabela 'GER_TERMO_PADRAO'" + ex.ToString(),
                    statusCode: 412);
            }
        }
        public GerTermoPadraoModel RetornaRegistroTermoPadraoAutoshop(int Empresa, int Revenda, int Id, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						GTP.ID Id,
						GTP.EMPRESA Empresa,
						GTP.REVENDA Revenda,
						GTP.DECRICAO Decricao,
						GTP.TERMO Termo
					FROM GER_TERMO_PADRAO GTP
                    WHERE GTP.EMPRESA = :Empresa 
                        AND GTP.REVENDA = :Revenda 
                        AND GTP.ID = :Id ";

            // AlterarTermoPadraoAutoshop treats a null result here as a missing row.
            return this.DbContext.Obter<GerTermoPadraoModel>(sql, new
            {
                Empresa,
                Revenda,
                Id
            }, transaction);
        }
        public string CriaTermoPadraoAutoshop(GerTermoPadraoModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO GER_TERMO_PADRAO (
					ID,
					EMPRESA,
					REVENDA,
					DECRICAO,
					TERMO)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Decricao,
					:Termo)";

            // The term text is wrapped in DbContextClobParameter so it is bound as a large-object
            // value; the Id comes from the caller and is not generated here.
            if (DbContext.Execute(sql, new
            {
                registro.Id,
                registro.Empresa,
                registro.Revenda,
                registro.Decricao,
                Termo = new DbContextClobParameter(registro.Termo)
            }, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }
        public string AtualizaListaTermoPadraoAutoshop(GerTermoPadraoModel registro, IDbTransaction transaction = null)
        {
            // The WHERE clause matches on ID alone, so Empresa and Revenda from the record are
            // written as new values rather than used as a filter.
            var sql = @"UPDATE GER_TERMO_PADRAO SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						DECRICAO = :Decricao,
						TERMO = :Termo
					WHERE
						ID = :Id";

            try
            {
                if (DbContext.Execute(sql, new
                {
                    registro.Id,
                    registro.Empresa,
                    registro.Revenda,
                    registro.Decricao,
                    Termo = new DbContextClobParameter(registro.Termo)
                }, transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                // Any failure of the update is rewrapped as a 412 BeltaroException carrying the
                // original exception text.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'GER_TERMO_PADRAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(),
                    statusCode: 412);
            }
        }
        public string ExcluiRegistroGerTermoPadrao(int Id, IDbTransaction transaction = null)
        {
            var sql = @$"DELETE FROM GER_TERMO_PADRAO WHERE ID = :Id";

            try
            {
                DbContext.Execute(sql, new
                {
                    Id
                }, transaction);

                // This message is returned whatever row count Execute reports, including zero.
                return "Termo padrão excluído com sucesso";
            }
            catch (BeltaroException ex)
            {
                throw new BeltaroException($"Não foi possível excluir o termo padrão. {ex.Message}",
                    statusCode: 412);
            }
        }
        public SQLPaginacaoResultado<GerTermoPadraoModel> ObterTermoPadraoPaginado(SQLPaginacaoRequest<OfiTermoPadraoFiltro, OfiTermoPadraoDadosAdicionais> request)
        {
            var sql = GetSQLTermoPadrao();

            // The base query still holds the :Empresa and :Revenda placeholders; it is handed to
            // SQLPaginacao with true and the column GTP.DECRICAO.
            return new SQLPaginacao().SQLPaginationExecute<OfiTermoPadraoFiltro, OfiTermoPadraoDadosAdicionais, GerTermoPadraoModel>(request, sql, true, "GTP.DECRICAO");
        }
        public string GetSQLTermoPadrao()
        {
            return @"SELECT 
						    GTP.ID as Id,
						    GTP.EMPRESA as Empresa,
						    GTP.REVENDA as Revenda,
						    GTP.DECRICAO as Decricao,
						    GTP.TERMO as Termo
                        FROM GER_TERMO_PADRAO GTP
                        WHERE GTP.EMPRESA = :Empresa 
                            AND GTP.REVENDA = :Revenda";
        }
        public SelRegistro ObterSelRegistroTermoPadrao(int empresa, int revenda)
        {
            // Both values are ints written as digits into the text rather than bound, so 1 and 2
            // give WHERE EMPRESA = 1 AND REVENDA = 2; rows come back ordered by ID.
            var sql = $@"SELECT ID as Id, DECRICAO as Descricao FROM GER_TERMO_PADRAO
                                          WHERE EMPRESA = {empresa} AND REVENDA = {revenda} ORDER BY ID";

            // The key field is Id, treated as non-string, with single selection and nothing
            // preselected.
            var selRegistro = new SelRegistro
            {
                fChaveTipoString = false, fCampoChave = "Id", fSeparadorCampo = ".", fSeparadorRegistro = ",",
                fCommandText = sql, Colunas = new[] { "Id", "Termo" }, fIndice = 0,
                fMultiplaEscolha = false, fSelecionados = "", fCampoDescricao = "Termo"
            };
            // execute() is called before returning, so the caller receives the component after its
            // query has run.
            selRegistro.execute();
            return selRegistro;
        }
}
