/*
 * Reads and maintains rows of GER_OBSERVACAO_PADRAO, each keyed by EMPRESA, REVENDA and
 * OBSERVACAO_PADRAO, through the DbContext inherited from BaseModulo, and also builds a
 * SelRegistro picker over the same table. The CRUD methods pass model objects as the parameter
 * source, so their property names must match the colon-prefixed placeholders in each SQL text.
 * Every method takes an optional transaction so callers can group several writes. Writes report
 * their outcome as Portuguese message strings rather than row counts, and update and delete wrap
 * database errors in BeltaroException with status 412.
 */
namespace MelveLin.Geral.Modulos
{
    using MelveLin.ExceptionManager;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using System.Data;

    public class GerObservacaoPadraoModulo : BaseModulo
    {

        /// <summary>
        /// Chains to the context constructor with a null context.
        /// </summary>
        public GerObservacaoPadraoModulo() : this(null) { }
        public GerObservacaoPadraoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        /// <summary>
        /// Configures a SelRegistro picker with the first column, OBSERVACAO_PADRAO, as the Código
        /// key and the second, ABREVIADA, as the Descrição text. It is limited to the request's
        /// Empresa and Revenda, and it runs before returning, so the caller receives an already
        /// executed picker.
        /// </summary>
        public SelRegistro SelRegistroObservacaoPadrao(GerObservacaoPadraoSelRegistro request)
        {
            var fSelRegistro = new SelRegistro();
            fSelRegistro.fChaveTipoString = false;
            fSelRegistro.fSeparadorCampo = ".";
            fSelRegistro.fSeparadorRegistro = ",";
            fSelRegistro.fCampoChave = "Código";
            fSelRegistro.fCampoDescricao = "Descrição";
            fSelRegistro.fCaption = "Selecione um Registro";
            fSelRegistro.Colunas = new[] { "Código", "Descrição" };
            fSelRegistro.fCommandText = @$"SELECT OBSERVACAO_PADRAO, ABREVIADA FROM GER_OBSERVACAO_PADRAO WHERE EMPRESA = {request.Empresa} AND REVENDA = {request.Revenda}";
            fSelRegistro.fIndice = 0;
            // Multiple choice and the pre-selected keys are taken from the request unchanged.
            fSelRegistro.fMultiplaEscolha = request.MultiplaEscolha;
            fSelRegistro.fSelecionados = request.Selecionados;

            fSelRegistro.execute();

            return fSelRegistro;
        }
        #region Métodos Públicos Para Tabela GER_OBSERVACAO_PADRAO

        /// <summary>
        /// Returns every observation row for one Empresa/Revenda pair. The column aliases map each
        /// row onto GerObservacaoPadraoModel properties, and the cast to List requires the context
        /// to return that concrete type.
        /// </summary>
        public List<GerObservacaoPadraoModel> ObterListaGerObservacaoPadrao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						OBSERVACAO_PADRAO ObservacaoPadrao,
						ABREVIADA Abreviada,
						OBSERVACAO Observacao
					FROM GER_OBSERVACAO_PADRAO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            return (List<GerObservacaoPadraoModel>)DbContext.ObterLista<GerObservacaoPadraoModel>(sql, (object)new { empresa = empresa, revenda = revenda }, transaction);
        }

        /// <summary>
        /// Looks up one row by its full key, so the identifier object must expose Empresa, Revenda
        /// and ObservacaoPadrao to fill the three placeholders.
        /// </summary>
        public GerObservacaoPadraoModel ObterRegistroGerObservacaoPadrao(GerObservacaoPadraoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						OBSERVACAO_PADRAO ObservacaoPadrao,
						ABREVIADA Abreviada,
						OBSERVACAO Observacao
					FROM GER_OBSERVACAO_PADRAO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND OBSERVACAO_PADRAO = :ObservacaoPadrao";

            return (GerObservacaoPadraoModel)DbContext.Obter<GerObservacaoPadraoModel>(sql, (object)identificadorRegistro, transaction);
        }

        public string CriaRegistroGerObservacaoPadrao(GerObservacaoPadraoModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO GER_OBSERVACAO_PADRAO (
					EMPRESA,
					REVENDA,
					OBSERVACAO_PADRAO,
					ABREVIADA,
					OBSERVACAO)
					VALUES (
					:Empresa,
					:Revenda,
					:ObservacaoPadrao,
					:Abreviada,
					:Observacao)";
            
            // Any positive affected-row count counts as success. Database exceptions are not
            // caught here and reach the caller.
            return this.DbContext.Execute(sql, (object)registro, transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Takes both the new values and the key of the row as it was, so the key columns
        /// themselves can be changed. The SQL needs plain placeholders for the new values and
        /// Original* placeholders for the WHERE clause, which the GerObservacaoPadraoUpdateModel
        /// built from both arguments must supply.
        /// </summary>
        public string AlteraRegistroGerObservacaoPadrao(GerObservacaoPadraoModel registro, GerObservacaoPadraoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE GER_OBSERVACAO_PADRAO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						OBSERVACAO_PADRAO = :ObservacaoPadrao,
						ABREVIADA = :Abreviada,
						OBSERVACAO = :Observacao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND OBSERVACAO_PADRAO = :OriginalObservacaoPadrao";

            try
            {
                if (this.DbContext.Execute(sql, (object)new GerObservacaoPadraoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as BeltaroException with status 412, and the full text
                // of the original exception is appended to the message.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'GER_OBSERVACAO_PADRAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", "",null,412);
            }
        }

        public string ExcluiRegistroGerObservacaoPadrao(int Empresa, int Revenda, int ObservacaoPadrao, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM GER_OBSERVACAO_PADRAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND OBSERVACAO_PADRAO = :ObservacaoPadrao";

            try
            {
                // A model object is built only to carry the three key values as named parameters;
                // the DELETE uses none of its other properties.
                var nRetorno = DbContext.Execute(sql, new GerObservacaoPadraoModel() { Empresa = Empresa, Revenda = Revenda, ObservacaoPadrao = ObservacaoPadrao }, transaction);
                if (nRetorno > 0)
                {
                    // The message reports the actual count. For example, a single matched key
                    // gives "1 registro(s) excluído(s) com sucesso".
                    return $"{nRetorno} registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao excluir registro na tabela 'GER_OBSERVACAO_PADRAO'.{ex.ToString()}", (System.Diagnostics.StackTrace)null, 412);
            }
        }

        #endregion
        /// <summary>
        /// Returns, as a string, the OBSERVACAO_PADRAO code of a row whose ABREVIADA starts with
        /// the given text. Null or blank input returns an empty string without querying.
        /// </summary>
        public string ObterCampoAbreviadaPorCodigoChequeMoradia(int empresa, int revenda, string abreviada)
        {
            if (string.IsNullOrWhiteSpace(abreviada))
            {
                return string.Empty;
            }
            var condicao = @"like :abreviadaCondicao";
            // Appending % turns the LIKE into a prefix match, so "CHQ" becomes "CHQ%" and matches
            // "CHQMORADIA".
            abreviada += "%";
            var sql = @$"select OBSERVACAO_PADRAO CodigoChequeMoradia from GER_OBSERVACAO_PADRAO where ABREVIADA {condicao} and EMPRESA = :empresa and REVENDA = :revenda";
            var result =  DbContext.Obter<string>(sql, new { empresa = empresa, revenda = revenda, abreviadaCondicao = abreviada });
            return result;
        }
    }
}
