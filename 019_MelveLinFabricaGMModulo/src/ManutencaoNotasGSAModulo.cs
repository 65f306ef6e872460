/*
 * Reads and writes rows of GMC_GSA_BASENOTE through the DbContext given to BaseModulo, and each
 * select and write method passes its optional transaction straight to it. A row is looked up by
 * company, labor code and subsection, while NOTA, PUBLICACAO and TIPO_NOTA are plain data. Insert,
 * and any update that changes those three fields, first calls ValidaRegistro, which reads the
 * target key through ObterRegistroGmcGsaBasenote and throws BeltaroException if a row is found.
 * The write methods return a Portuguese success text when at least one row is affected and throw
 * BeltaroException otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Fabrica.GM.Modulo
{
    /// <summary>
    /// Módulo de manutenção de notas GSA
    /// <para>Tabela: GMC_GSA_BASENOTE</para>
    /// </summary>
    public class ManutencaoNotasGsaModulo : BaseModulo
    {
        public ManutencaoNotasGsaModulo() : this(null)
        {
        }

        public ManutencaoNotasGsaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #region Select's

        /// <summary>
        /// Retorna a lista de registros da tabela
        /// <para>REF.: GMC_GSA_BASENOTE</para>
        /// </summary>
        /// <returns></returns>
        public List<GmcGsaBasenoteModel> ObterListaGmcGsaBasenote(int empresa, IDbTransaction transaction = null)
        {
            // Filters only by company and has no ORDER BY, so it returns all notes of that company
            // in whatever order the database yields.
            const string query = @"SELECT 
						EMPRESA Empresa,
						MAODEOBRA Maodeobra,
						NOTA Nota,
						SUBSECAO Subsecao,
						PUBLICACAO Publicacao,
						TIPO_NOTA TipoNota
					FROM GMC_GSA_BASENOTE
						 WHERE EMPRESA = :empresa ";

            return DbContext.ObterLista<GmcGsaBasenoteModel>(query, new { empresa }, transaction);
        }

        /// <summary>
        /// Retorna um registro em questão com base no livro de registro informado
        /// <para>REF.: GMC_GSA_BASENOTE</para>
        /// </summary>
        /// <returns></returns>
        public GmcGsaBasenoteModel ObterRegistroGmcGsaBasenote(GmcGsaBasenoteBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The lookup key is EMPRESA, MAODEOBRA and SUBSECAO, and NOTA is not part of it; the
            // placeholders take their values from the same-named properties of
            // identificadorRegistro.
            const string query = @"SELECT 
						EMPRESA Empresa,
						MAODEOBRA Maodeobra,
						NOTA Nota,
						SUBSECAO Subsecao,
						PUBLICACAO Publicacao,
						TIPO_NOTA TipoNota
					FROM GMC_GSA_BASENOTE 
					WHERE 
						EMPRESA = :Empresa
					AND MAODEOBRA = :Maodeobra
					AND SUBSECAO = :Subsecao";

            // ValidaRegistro treats a null result here as meaning the key is free.
            return DbContext.Obter<GmcGsaBasenoteModel>(query, identificadorRegistro, transaction);
        }

        #endregion

        #region IUD's

        /// <summary>
        /// Insere um registro na tabela GMC_GSA_BASENOTE
        /// </summary>
        /// <returns>Uma string dizendo que o registro foi criado.</returns>
        public string CriaRegistroGmcGsaBasenote(GmcGsaBasenoteModel registro, IDbTransaction transaction = null)
        {
            // Rejects a duplicate key before any SQL is sent; ValidaRegistro passes no
            // transaction, so its lookup runs without the caller's transaction.
            ValidaRegistro(registro.Empresa,registro.Maodeobra,registro.Subsecao);
            
            var query = @"INSERT INTO GMC_GSA_BASENOTE (
					EMPRESA,
					MAODEOBRA,
					NOTA,
					SUBSECAO,
					PUBLICACAO,
					TIPO_NOTA)
					VALUES (
					:Empresa,
					:Maodeobra,
					:Nota,
					:Subsecao,
					:Publicacao,
					:TipoNota)";

            // The affected-row count decides the result: one or more gives the success text, and
            // zero falls through to the throw.
            if (DbContext.Execute(query, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            throw new BeltaroException("Nenhum registro foi gravado");
        }

        /// <summary>
        /// Altera um registro na tabela GMC_GSA_BASENOTE
        /// </summary>
        public string AlteraRegistroGmcGsaBasenote(GmcGsaBasenoteModel registro, GmcGsaBasenoteBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Validation runs only when a key field changes, since with an unchanged key the
            // lookup would find the row being edited and always throw. Example: identifier (1,
            // "M1", 10) edited to (1, "M1", 11) checks that (1, "M1", 11) is free, while editing
            // only NOTA skips the check.
            if (registro.Empresa != identificadorRegistro.Empresa || registro.Maodeobra != identificadorRegistro.Maodeobra || registro.Subsecao != identificadorRegistro.Subsecao)
            {
                ValidaRegistro(registro.Empresa, registro.Maodeobra, registro.Subsecao);
            }

            // SET can rewrite the key fields themselves, while WHERE matches the previous key
            // through the Original* placeholders supplied by GmcGsaBasenoteUpdateModel.
            var query = @"UPDATE GMC_GSA_BASENOTE SET 
						EMPRESA = :Empresa,
						MAODEOBRA = :Maodeobra,
						NOTA = :Nota,
						SUBSECAO = :Subsecao,
						PUBLICACAO = :Publicacao,
						TIPO_NOTA = :TipoNota
					WHERE
						EMPRESA = :OriginalEmpresa
					AND MAODEOBRA = :OriginalMaodeobra
					AND SUBSECAO = :OriginalSubsecao";
            // The duplicate-key exception above is thrown outside this try and reaches the caller
            // as it is. Anything raised inside, including the zero-row BeltaroException, is
            // replaced by the wrapped message in the catch.
            try
            {
                if (DbContext.Execute(query,
                        new GmcGsaBasenoteUpdateModel(registro, identificadorRegistro)
                        , transaction) > 0)
                    return "Registro atualizado com sucesso";

                throw new BeltaroException("Nenhum registro foi atualizado");
                
            }
            catch (Exception e)
            {
                // Keeps the caught exception as the inner one and also appends its full ToString
                // text to the message.
                throw new BeltaroException(e, "Erro ao atualizar registro na tabela 'GMC_GSA_BASENOTE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e, e.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Exclui registro da GMC_GSA_BASENOTE, com base no identificador informado.
        /// </summary>
        public string ExcluiRegistroGmcGsaBasenote(int empresa, string maodeobra, int subsecao, IDbTransaction transaction = null)
        {
            const string query = @"DELETE FROM GMC_GSA_BASENOTE WHERE EMPRESA = :Empresa
					AND MAODEOBRA = :Maodeobra
					AND SUBSECAO = :Subsecao";
            try
            {
                // Only the three key fields are set, because they are all the DELETE reads from
                // this model.
                GmcGsaBasenoteModel registroExclusao = new GmcGsaBasenoteModel
                {
                    Empresa = empresa,
                    Maodeobra = maodeobra,
                    Subsecao = subsecao
                };
                var deleteCount = DbContext.Execute(query,
                    registroExclusao
                    , transaction);

                // The count goes into the message, so 2 deleted rows give "2 registro(s)
                // excluído(s) com sucesso".
                if (deleteCount > 0)
                    return $"{deleteCount} registro(s) excluído(s) com sucesso";

                // This is caught just below and rewrapped, so callers see the generic deletion
                // error instead of this text.
                throw new BeltaroException("Nenhum registro foi excluído.");
            }
            catch (Exception e)
            {
                throw new BeltaroException(e, "Erro ao excluir registro na tabela 'GMC_GSA_BASENOTE'." + e, e.Message, new StackTrace(true));
            }
        }

        #endregion
        
        /// <summary>
        /// Returns normally when no row has this company, labor code and subsection, and throws
        /// BeltaroException naming the labor code and subsection when one does.
        /// </summary>
        public void ValidaRegistro(int empresa, string maodeobra, int subSecao)
        {
            GmcGsaBasenoteBaseModel registroBancoDados = new GmcGsaBasenoteBaseModel
            {
                Empresa = empresa,
                Maodeobra = maodeobra,
                Subsecao = subSecao
            };

            var teste = ObterRegistroGmcGsaBasenote(registroBancoDados);
            if (teste != null)
            {
                throw new BeltaroException($"Já existe um registro com a Mão-de-obra {maodeobra} e com a Subseção {subSecao} nessa empresa.");
            }
        }
        
    }
}
