/*
 * Reads and writes rows of VEI_FICHA_INDIVIDUAL_VEICULO through the DbContext inherited from
 * BaseModulo, using SQL whose :name placeholders correspond to properties of the object passed
 * with it. A row is identified by four columns: EMPRESA, REVENDA, VEICULO and NUMERO_FICHA. The
 * single-row read, the update and the first delete all use that key. The list read filters only by
 * empresa and revenda, and the fiscal delete matches on the note fields instead. Every method
 * takes an optional transaction and hands it straight to DbContext, so several calls can share one
 * unit of work.
 */
#region Assembly
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;

using System;
using System.Data;
using System.Diagnostics;
using System.Collections.Generic;
#endregion

namespace MelveLin.Veiculo.Modulo
{
    public class VeiFichaIndividualVeiculoModulo: BaseModulo
    {
        #region Construtores
        /// <summary>
        /// Chains to the other constructor with a null context, so choosing the context is left to
        /// BaseModulo.
        /// </summary>
        public VeiFichaIndividualVeiculoModulo() : this(null) { }

        public VeiFichaIndividualVeiculoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }
        #endregion

        #region Métodos Públicos

        #region ObterListaVeiFichaIndividualVeiculo
        /// <summary>
        /// Método que obtém uma lista de objeto do tipo VeiFichaIndividualVeiculoModel
        /// </summary>
        /// <returns><c>List&lt;VeiFichaIndividualVeiculoModel&gt;</c>Objeto do tipo <c>VeiFichaIndividualVeiculoModel</c>.</returns>
        public List<VeiFichaIndividualVeiculoModel> ObterListaVeiFichaIndividualVeiculo(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The column aliases match the model's property names, which lets each row fill a
            // VeiFichaIndividualVeiculoModel. Only EMPRESA and REVENDA filter, so every ficha of
            // every vehicle under that pair comes back, in whatever order the database returns.
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						VEICULO Veiculo,
						NUMERO_FICHA NumeroFicha,
						DATA_FICHA DataFicha,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						CONTATO Contato,
						FATOPERACAO Fatoperacao,
						ENTRADA_SAIDA EntradaSaida
					FROM VEI_FICHA_INDIVIDUAL_VEICULO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return DbContext.ObterLista<VeiFichaIndividualVeiculoModel>(sql, new { empresa = empresa, revenda = revenda }, transaction);
        }
        #endregion

        #region ObterRegistroVeiFichaIndividualVeiculo
        /// <summary>
        /// Método que obtém um registro do tipo VeiFichaIndividualVeiculoModel
        /// </summary>
        /// <returns><c>VeiFichaIndividualVeiculoModel</c>Objeto do tipo <c>VeiFichaIndividualVeiculoModel</c>.</returns>
        public VeiFichaIndividualVeiculoModel ObterRegistroVeiFichaIndividualVeiculo(VeiFichaIndividualVeiculoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The WHERE uses the full four-column key, so identificadorRegistro must have Empresa,
            // Revenda, Veiculo and NumeroFicha filled. Other properties of the object are not
            // referenced by the query.
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						VEICULO Veiculo,
						NUMERO_FICHA NumeroFicha,
						DATA_FICHA DataFicha,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						CONTATO Contato,
						FATOPERACAO Fatoperacao,
						ENTRADA_SAIDA EntradaSaida
					FROM VEI_FICHA_INDIVIDUAL_VEICULO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND VEICULO = :Veiculo
					AND NUMERO_FICHA = :NumeroFicha";

            return DbContext.Obter<VeiFichaIndividualVeiculoModel>(sql, identificadorRegistro, transaction);
        }
        #endregion

        #region CriaRegistroVeiFichaIndividualVeiculo
        /// <summary>
        /// Método que insere um registro do tipo VeiFichaIndividualVeiculoModel
        /// </summary>
        /// <returns><c>string</c>Mensagem informando se o registro foi salvo com sucesso.</returns>
        public string CriaRegistroVeiFichaIndividualVeiculo(VeiFichaIndividualVeiculoModel registro, IDbTransaction transaction = null)
        {
            // Writes all twelve columns in one statement. Each placeholder takes the registro
            // property of the same name, so a property left at its default is stored as that
            // default.
            var sql = @"INSERT INTO VEI_FICHA_INDIVIDUAL_VEICULO (
					EMPRESA,
					REVENDA,
					VEICULO,
					NUMERO_FICHA,
					DATA_FICHA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					CONTATO,
					FATOPERACAO,
					ENTRADA_SAIDA)
					VALUES (
					:Empresa,
					:Revenda,
					:Veiculo,
					:NumeroFicha,
					:DataFicha,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:Contato,
					:Fatoperacao,
					:EntradaSaida)";

            var retorno = DbContext.Execute(sql, registro, transaction);
            // The affected-row count becomes a message rather than a boolean: 1 gives "Registro
            // gravado com sucesso" and 0 gives "Nenhum registro foi gravado".
            return (retorno > 0) ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }
        #endregion

        #region AlteraRegistroVeiFichaIndividualVeiculo
        /// <summary>
        /// Método que atualiza um registro do tipo VeiFichaIndividualVeiculoModel
        /// </summary>
        /// <returns><c>string</c>Mensagem informando se o registro foi atualizado com sucesso.</returns>
        public string AlteraRegistroVeiFichaIndividualVeiculo(VeiFichaIndividualVeiculoModel registro, VeiFichaIndividualVeiculoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The SET list can change the key columns too, because the row is located by the
            // Original* placeholders rather than the new values. For example, renumbering ficha 10
            // to 11 means registro.NumeroFicha = 11 and identificadorRegistro.NumeroFicha = 10.
            var sql = @"UPDATE VEI_FICHA_INDIVIDUAL_VEICULO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						VEICULO = :Veiculo,
						NUMERO_FICHA = :NumeroFicha,
						DATA_FICHA = :DataFicha,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						CONTATO = :Contato,
						FATOPERACAO = :Fatoperacao,
						ENTRADA_SAIDA = :EntradaSaida
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND VEICULO = :OriginalVeiculo
					AND NUMERO_FICHA = :OriginalNumeroFicha";

            try
            {
                // VeiFichaIndividualVeiculoUpdateModel merges the two arguments so one parameter
                // object can supply both the plain names used in SET and the Original names used
                // in WHERE. A key with no match updates nothing and yields the "Nenhum" message
                // rather than an error.
                var retorno = DbContext.Execute(sql, new VeiFichaIndividualVeiculoUpdateModel(registro, identificadorRegistro), transaction);
                return (retorno > 0) ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception appexc)
            {
                // Any failure is rethrown as a BeltaroException with status 412. The full text of
                // the original exception, stack included, is appended to a message that points at
                // table locks or foreign keys.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'VEI_FICHA_INDIVIDUAL_VEICULO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + appexc.ToString(), "", null, 412, "", null);
            }
        }

        #endregion

        #region ExcluiRegistroVeiFichaIndividualVeiculo
        /// <summary>
        /// Método que exclui um registro do tipo VeiFichaIndividualVeiculoModel
        /// </summary>
        /// <returns><c>string</c>Mensagem informando se o registro foi excluído com sucesso.</returns>
        public string ExcluiRegistroVeiFichaIndividualVeiculo(int Empresa, int Revenda, string Veiculo, long NumeroFicha, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM VEI_FICHA_INDIVIDUAL_VEICULO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND VEICULO = :Veiculo
					AND NUMERO_FICHA = :NumeroFicha";

            try
            {
                // A model is built only to carry the four key values to the placeholders. Its
                // other properties stay at their defaults and play no part in the DELETE.
                var retorno = DbContext.Execute(sql, new VeiFichaIndividualVeiculoModel() { Empresa = Empresa, Revenda = Revenda, Veiculo = Veiculo, NumeroFicha = NumeroFicha }, transaction);
                // The count is put into the text, so one deleted row gives "1 registro(s)
                // excluído(s) com sucesso".
                return (retorno > 0) ? retorno.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (Exception appexc)
            {
                // Wrapped the same way as the update, with status 412 and the original exception's
                // text appended.
                throw new BeltaroException("Erro ao excluir registro na tabela 'VEI_FICHA_INDIVIDUAL_VEICULO'." + appexc.ToString(), (StackTrace)null, 412, "", null);
            }
        }
        #endregion

        /// <summary>
        /// Deletes by fiscal note rather than by vehicle and ficha number, so one call can remove
        /// several fichas that share the same empresa, revenda, note number, series, transaction
        /// type and counter.
        /// </summary>
        public void ExcluirFiscalVeiFichaIndividualVeiculo(int empresa, int revenda, long nota, string serie, string tipoTransacao, int contador, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM VEI_FICHA_INDIVIDUAL_VEICULO
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND NUMERO_NOTA_FISCAL = :nota
                   AND SERIE_NOTA_FISCAL = :serie
                   AND TIPO_TRANSACAO = :tipoTransacao
                   AND CONTADOR = :contador";

            // The affected-row count is discarded and no message is returned. Exceptions reach the
            // caller unwrapped, unlike the other deletes.
            DbContext.Execute(sql, new { empresa, revenda, nota, serie, tipoTransacao, contador }, transaction);
        }
        #endregion


    }
}
