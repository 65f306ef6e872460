/*
 * Reads and writes rows of the OFI_CHK_CATEGORIA table. It can list all categories, fetch one by
 * its key, insert with a generated key, update the description and delete. Each write method takes
 * an optional transaction. When none is given, the method opens one through DbContext, commits
 * after the statement and rolls back on failure; a transaction passed in by the caller is left for
 * the caller to commit or roll back. Any failure inside a write's try block reaches the caller as
 * a BeltaroException with a fixed message.
 */
using MelveLin.DTO.Models.Oficina.Checklist;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo.Checklist
{
    public class OfiChkCategoriaModulo : BaseModulo
    {

        /// <summary>
        /// Helper built from the same DbContext in the constructor, used here only to produce the
        /// next CATEGORIA key.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Passes null to the other constructor, so both constructors build funcoesGerais from
        /// whatever DbContext the base class ends up holding.
        /// </summary>
        public OfiChkCategoriaModulo() : this(null) { }

        public OfiChkCategoriaModulo(IMelveLinDbContext dbContext) : base(dbContext) 
        { 
            this.funcoesGerais = new FuncoesGerais(this.DbContext);
        }

        /// <summary>
        /// Returns every category with no filter or ordering; the empty anonymous object binds no
        /// parameters. The column aliases match the model's property names so ObterLista can map
        /// them.
        /// </summary>
        public List<OfiChkCategoriaModel> ObterListaChecklistCategoria(IDbTransaction transaction = null)
        {

            string sqlBase = @"SELECT CATEGORIA Categoria, 
									  DES_CATEGORIA DesCategoria 
								 FROM OFI_CHK_CATEGORIA ";


            return this.DbContext.ObterLista<OfiChkCategoriaModel>(sqlBase, new
            {

            }, transaction);

        }

        /// <summary>
        /// Only the Categoria property of identificadorRegistro is used, bound to :Categoria; when
        /// no row matches, the result is whatever Obter yields for an empty query.
        /// </summary>
        public OfiChkCategoriaModel ObterRegistroChecklistCategoria(OfiChkCategoriaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sqlBase = @"SELECT CATEGORIA Categoria, 
									   DES_CATEGORIA DesCategoria 
								  FROM OFI_CHK_CATEGORIA 
								 WHERE CATEGORIA = :Categoria";

            return this.DbContext.Obter<OfiChkCategoriaModel>(sqlBase, identificadorRegistro, transaction);
        }
        public string CriaRegistroChecklistCategoria(OfiChkCategoriaModel registro, IDbTransaction transaction = null)
        {
            string sqlBase = @"INSERT INTO OFI_CHK_CATEGORIA (CATEGORIA, DES_CATEGORIA) 
									VALUES (:Categoria, :DesCategoria)";

            // True only when this method opened the transaction, so it alone commits or rolls
            // back; with a caller's transaction the insert stays uncommitted until the caller
            // commits.
            bool gerenciaCommit = false;

            if (transaction == null)
            {
                transaction = this.DbContext.BeginTrasaction();
                gerenciaCommit = true;
            }

            try
            {
                // The key is generated inside the same transaction before the INSERT and written
                // back onto registro, so the caller's object carries the new CATEGORIA afterwards;
                // any Categoria value passed in is replaced.
                registro.Categoria = funcoesGerais.BuscaProximoNumeroTran(1, 1, "OFI_CHK_CATEGORIA", "CATEGORIA", 1, "", 0, transaction);

                int RetorSql = this.DbContext.Execute(sqlBase, registro, transaction, true);

                if (gerenciaCommit)
                {
                    this.DbContext.CommitTransaction();
                }

                // The commit happens before the row count is checked, so a zero count still
                // commits and only changes the returned message.
                if (RetorSql > 0)
                    return "Registro gravado com sucesso";

                return "Nenhum registro foi gravado";

            }
            catch
            {
                if (gerenciaCommit) 
                {
                    this.DbContext.RollbackTransaction();
                }

                // Every exception in the try block, including one from key generation, ends here
                // and is replaced by this same message whatever the cause.
                throw new BeltaroException($"Erro ao inserir registro na tabela 'OFI_CHK_CATEGORIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
            }


        }

        public string AlteraRegistroChecklistCategoria(OfiChkCategoriaModel registro, IDbTransaction transaction = null)
        {
            // Only the description changes. The key in registro.Categoria selects the row, and a
            // key with no row yields the "Nenhum registro" message rather than an error.
            string sqlBase = "UPDATE OFI_CHK_CATEGORIA SET DES_CATEGORIA = :DesCategoria WHERE CATEGORIA = :Categoria";

            bool gerenciaCommit = false;

            if (transaction == null)
            {
                transaction = this.DbContext.BeginTrasaction();
                gerenciaCommit = true;
            }

            try
            {


                int RetorSql = this.DbContext.Execute(sqlBase, registro, transaction, true);

                if (gerenciaCommit)
                {
                    this.DbContext.CommitTransaction();
                }

                if (RetorSql > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";

            }
            catch
            {
                if (gerenciaCommit)
                {
                    this.DbContext.RollbackTransaction();
                }

                throw new BeltaroException($"Erro ao atualizar registro na tabela 'OFI_CHK_CATEGORIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
            }
        }

        public string ExcluiRegistroChecklistCategoria(int Categoria, IDbTransaction transaction = null)
        {
            // This check runs before any transaction is opened and without the caller's
            // transaction; the number is written into the SQL text rather than bound.
            string VerificaVinculo = $@"SELECT 1 FROM OFI_CHK_ITEM ofi WHERE ofi.CATEGORIA = {Categoria}";

            int QtdVinculos = this.DbContext.ObterScalar<int>(VerificaVinculo, null);

            // Any positive scalar, meaning at least one OFI_CHK_ITEM row points at this category,
            // stops the deletion before the DELETE runs.
            if (QtdVinculos > 0)
                throw new BeltaroException($"Não foi possível excluir o registro, pois existem um ou mais Itens de Checklist vinculados à ele.");

            string sqlBase = "DELETE FROM OFI_CHK_CATEGORIA WHERE CATEGORIA = :Categoria";

            bool gerenciaCommit = false;

            if (transaction == null)
            {
                transaction = this.DbContext.BeginTrasaction();
                gerenciaCommit = true;
            }

            try
            {
                // A model holding only Categoria is enough, since the DELETE binds just
                // :Categoria.
                int RetorSql = this.DbContext.Execute(sqlBase, new OfiChkCategoriaModel() 
                { 
                    Categoria = Categoria 
                },
                transaction, true);

                if (gerenciaCommit)
                {
                    this.DbContext.CommitTransaction();
                }

                if (RetorSql > 0)
                    return RetorSql.ToString() + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";

            }
            catch
            {
                if (gerenciaCommit)
                {
                    this.DbContext.RollbackTransaction();
                }

                throw new BeltaroException($"Erro ao excluir registro na tabela 'OFI_CHK_CATEGORIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.");
            }
        }
    }
}
