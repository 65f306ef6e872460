/*
 * Reads and writes rows of SCA_DADOS_GARANTIA_ATUALIZACAO, where each row ties an IdGarantia to a
 * situation id, a sequence number, and who registered it and when. Create and update first pass
 * the incoming code-based model through AtualizaId. That step turns CodSituacaoRr into
 * IdSituacaoRr and assigns a sequence before the SQL runs. Two further queries walk a garantia's
 * rows by descending ID_GARANTIA_ATUALIZA to find its latest situation code, or the latest one
 * other than 'AT'.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Geral;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaDadosGarantiaAtualizacaoModulo : BaseModulo
    {
        #region Dependências
        /// <summary>
        /// Gives the shallow copy from the code model to the id model, and the next-number lookups
        /// used for Sequencia and IdGarantiaAtualiza.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// Turns CodSituacaoRr text codes into IdSituacaoRr values; it is built on this module's
        /// own DbContext, so lookups share its connection.
        /// </summary>
        private readonly ScaCadSituacaoRrModulo moduloSituacaoRr;
        #endregion

        /// <summary>
        /// Passes a null context on to the base constructor; how null is handled is decided there.
        /// </summary>
        public ScaDadosGarantiaAtualizacaoModulo() : this(null) { }

        public ScaDadosGarantiaAtualizacaoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
            funcoesGerais = new FuncoesGerais();
            moduloSituacaoRr = new ScaCadSituacaoRrModulo(DbContext);
        }

        #region Métodos Públicos
        /// <summary>
        /// Returns every row, with no filter; column aliases map straight onto the model's property
        /// names. The empty anonymous object is there because the query has no parameters.
        /// </summary>
        public List<ScaDadosGarantiaAtualizacaoCodModel> ObterListaScaDadosGarantiaAtualizacao(IDbTransaction transaction = null)
        {
            var sqlCommand = @"SELECT 
						ID_GARANTIA_ATUALIZA IdGarantiaAtualiza,
						ID_GARANTIA IdGarantia,
						SEQUENCIA Sequencia,
						ID_SITUACAO_RR IdSituacaoRr,
						DTA_CADASTRO DtaCadastro,
						USUARIO_CADASTRO UsuarioCadastro
					FROM SCA_DADOS_GARANTIA_ATUALIZACAO";

            return DbContext.ObterLista<ScaDadosGarantiaAtualizacaoCodModel>(sqlCommand, new { }, transaction);
        }

        /// <summary>
        /// identificadorRegistro is itself the parameter source, so its IdGarantiaAtualiza property
        /// fills :IdGarantiaAtualiza.
        /// </summary>
        public ScaDadosGarantiaAtualizacaoCodModel ObterRegistroScaDadosGarantiaAtualizacao(ScaDadosGarantiaAtualizacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sqlCommand = @"SELECT 
						ID_GARANTIA_ATUALIZA IdGarantiaAtualiza,
						ID_GARANTIA IdGarantia,
						SEQUENCIA Sequencia,
						ID_SITUACAO_RR IdSituacaoRr,
						DTA_CADASTRO DtaCadastro,
						USUARIO_CADASTRO UsuarioCadastro
					FROM SCA_DADOS_GARANTIA_ATUALIZACAO 
					WHERE 
						ID_GARANTIA_ATUALIZA = :IdGarantiaAtualiza";

            return DbContext.Obter<ScaDadosGarantiaAtualizacaoCodModel>(sqlCommand, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Builds the id model the INSERT and UPDATE bind to. It copies matching properties from
        /// registro, replaces IdSituacaoRr when a code is supplied, and sets Sequencia through
        /// BuscaProximoNumero.
        /// </summary>
        private ScaDadosGarantiaAtualizacaoIdModel AtualizaId(ScaDadosGarantiaAtualizacaoCodModel registro, IDbTransaction transaction = null)
        {
            var id = funcoesGerais.CopiaSuperficial<ScaDadosGarantiaAtualizacaoIdModel>(registro);
            // With a null or empty CodSituacaoRr, the IdSituacaoRr copied from registro is kept as
            // it is.
            if (!String.IsNullOrEmpty(registro.CodSituacaoRr))
            {
                id.IdSituacaoRr = moduloSituacaoRr.ObterIdSituacaoRr(registro.CodSituacaoRr, transaction);
            }
            if (id.IdGarantia != null || id.IdGarantia > 0)
            {
                // This runs on every create and update, so an update also gets a freshly fetched
                // Sequencia rather than keeping the stored one.
                id.Sequencia = funcoesGerais.BuscaProximoNumero("SCA_DADOS_GARANTIA_ATUALIZACAO", id.IdGarantia.ToString(), 1, "", 0);
            }
            return id;
        }

        /// <summary>
        /// Order matters here: AtualizaId fills situation and sequence, then the primary key is
        /// fetched, then the INSERT binds the id model.
        /// </summary>
        public string CriaRegistroScaDadosGarantiaAtualizacao(ScaDadosGarantiaAtualizacaoCodModel registro, IDbTransaction transaction = null)
        {
            ScaDadosGarantiaAtualizacaoIdModel id = AtualizaId(registro, transaction);
            // The key always comes from BuscaProximoNumero, so any IdGarantiaAtualiza sent in
            // registro is overwritten.
            id.IdGarantiaAtualiza = funcoesGerais.BuscaProximoNumero("SCA_DADOS_GARANTIA_ATUALIZACAO", "ID_GARANTIA_ATUALIZA", 1, "", 0);
            var sqlCommand = @"INSERT INTO SCA_DADOS_GARANTIA_ATUALIZACAO (
					ID_GARANTIA_ATUALIZA,
					ID_GARANTIA,
					SEQUENCIA,
					ID_SITUACAO_RR,
					DTA_CADASTRO,
					USUARIO_CADASTRO)
					VALUES (
					:IdGarantiaAtualiza,
					:IdGarantia,
					:Sequencia,
					:IdSituacaoRr,
					:DtaCadastro,
					:UsuarioCadastro)";

            // Zero affected rows returns a message instead of throwing. Unlike update and delete,
            // database errors here are not wrapped.
            if (DbContext.Execute(sqlCommand, id, transaction, true) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroScaDadosGarantiaAtualizacao(ScaDadosGarantiaAtualizacaoCodModel registro,
            ScaDadosGarantiaAtualizacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // identificadorRegistro carries the key of the row to change, while registro carries
            // the new values.
            ScaDadosGarantiaAtualizacaoIdModel id = AtualizaId(registro, transaction);

            // ID_GARANTIA_ATUALIZA is in the SET list, so a row can be moved to a new key; the
            // WHERE matches the original key.
            var sqlCommand = @"UPDATE SCA_DADOS_GARANTIA_ATUALIZACAO SET 
						ID_GARANTIA_ATUALIZA = :IdGarantiaAtualiza,
						ID_GARANTIA = :IdGarantia,
						SEQUENCIA = :Sequencia,
						ID_SITUACAO_RR = :IdSituacaoRr,
						DTA_CADASTRO = :DtaCadastro,
						USUARIO_CADASTRO = :UsuarioCadastro
					WHERE
						ID_GARANTIA_ATUALIZA = :OriginalIdGarantiaAtualiza";

            try
            {

                // The update model merges the new values from id with OriginalIdGarantiaAtualiza
                // from identificadorRegistro, so both parameter sets are bound in one object.
                if (DbContext.Execute(sqlCommand, new ScaDadosGarantiaAtualizacaoUpdateModel(id, identificadorRegistro), transaction, true) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (Exception err)
            {
                // Any failure is rethrown as BeltaroException with HTTP code 412, and the inner
                // exception text is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_DADOS_GARANTIA_ATUALIZACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + err.ToString(),
                    httpCode: 412);
            }
        }

        public string ExcluiRegistroScaDadosGarantiaAtualizacao(long IdGarantiaAtualiza, IDbTransaction transaction = null)
        {
            var sqlCommand = @"DELETE FROM SCA_DADOS_GARANTIA_ATUALIZACAO WHERE ID_GARANTIA_ATUALIZA = :IdGarantiaAtualiza";

            try
            {
                // The bare long is wrapped in a model so it binds by name to :IdGarantiaAtualiza.
                var excluiu = DbContext.Execute(sqlCommand, new ScaDadosGarantiaAtualizacaoModel() { IdGarantiaAtualiza = IdGarantiaAtualiza },
                    transaction, true);

                if (excluiu > 0)
                    return $"{excluiu} registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";

            }
            catch (Exception err)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_DADOS_GARANTIA_ATUALIZACAO'." + err.ToString(),
                    httpCode: 412);
            }
        }

        /// <summary>
        /// Returns the code of the newest row for idGarantia whose code is not 'AT', or "" when no
        /// such row exists. Example: rows 10 (code X) and 11 (code AT) give max 10, so X is
        /// returned.
        /// </summary>
        public string ObterCodSituacaoAnteriorFechamento(long idGarantia, IDbTransaction transaction = null)
        {
            string sqlCommand = $@"select max(sdga.ID_GARANTIA_ATUALIZA)  IdGarantiaAtualiza
                             from SCA_DADOS_GARANTIA_ATUALIZACAO SDGA
                            inner join SCA_CAD_SITUACAO_RR SCSR on (SDGA.ID_SITUACAO_RR = SCSR.ID_SITUACAO_RR)
                            where SDGA.ID_GARANTIA = :IdGarantia
                              and SCSR.COD_SITUACAO_RR <> 'AT'";

            // MAX over no matching rows gives NULL, and GetValueOrDefault turns that into 0, which
            // leads to the empty-string return.
            long idGarantiaAtualiza = DbContext.ObterScalar<long?>(sqlCommand, new { IdGarantia = idGarantia }, transaction).GetValueOrDefault();

            if (idGarantiaAtualiza > 0)
            {
                sqlCommand = $@"select SCSR.COD_SITUACAO_RR codSituacaoRr
                          from SCA_DADOS_GARANTIA_ATUALIZACAO SDGA
                         inner join SCA_CAD_SITUACAO_RR SCSR on (SDGA.ID_SITUACAO_RR = SCSR.ID_SITUACAO_RR)
                         where SDGA.ID_GARANTIA_ATUALIZA = :IdGarantiaAtualiza";

                return DbContext.ObterScalar<string>(sqlCommand, new { IdGarantiaAtualiza = idGarantiaAtualiza }, transaction);
            }

            return "";
        }

        public string ObterCodSituacaoRrAtual(long idGarantia, IDbTransaction transaction = null)
        {
            // Rows come newest ID_GARANTIA_ATUALIZA first, so the scalar read yields the code of
            // the latest row for the garantia, 'AT' included.
            string sqlCommand = $@"select SCSR.COD_SITUACAO_RR
                             from SCA_DADOS_GARANTIA_ATUALIZACAO SDGA
                            inner join SCA_CAD_SITUACAO_RR SCSR on (SDGA.ID_SITUACAO_RR = SCSR.ID_SITUACAO_RR)
                            where sdga.ID_GARANTIA = :IdGarantia
                            order by ID_GARANTIA_ATUALIZA desc";

            return DbContext.ObterScalar<string>(sqlCommand, new { IdGarantia = idGarantia }, transaction);
        }

        #endregion

    }
}
