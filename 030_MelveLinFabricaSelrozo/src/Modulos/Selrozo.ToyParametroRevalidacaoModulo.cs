/*
 * Manages TOY_PARAMETRO_REVALIDACAO, whose rows are keyed by EMPRESA, REVENDA and CODIGO_SERIE and
 * hold validity and revalidation day counts. The list, lookup, insert, update and delete methods
 * use the DbContext inherited from BaseModulo with named :parameters. ObterDiasValidade instead
 * uses Conexao.GetInstance() with values written into the SQL text. Insert and update stamp
 * DTA_ATUALIZACAO with the current application time, formatted for Oracle or SQL Server by
 * CNPUtils.DataPSql. Write methods report results as message strings, and update and delete wrap
 * database errors in BeltaroException.
 */
using MelveLin.DTO.Enumeracoes;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyParametroRevalidacaoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the DbContext overload with null, leaving the choice of context to BaseModulo.
        /// </summary>
        public ToyParametroRevalidacaoModulo() : this(null) { }

        public ToyParametroRevalidacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        //------------------------------------------------------------------------
        // Nome:	ObterListaToyParametroRevalidacao
        // Criação:	16/03/2022 09:33:20
        // Descrição:	Obtém uma lista de registros conforme os parâmetros informados
        //------------------------------------------------------------------------

        public List<ToyParametroRevalidacaoModel> ObterListaToyParametroRevalidacao(ConsultaToyParametroRevalidacaoModel request, IDbTransaction transaction = null)
        {
            // The base filter always requires Empresa and Revenda from the request. Optional
            // clauses are appended below, and every placeholder is bound from request properties
            // by name.
            var SQL = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CODIGO_SERIE CodigoSerie,
						DIAS_VALIDADE DiasValidade,
						DIAS_AVISO_VALIDADE DiasAvisoValidade,
						DIAS_REVALIDADE DiasRevalidade,
						DIAS_AVISO_REVALIDADE DiasAvisoRevalidade,
						DTA_ATUALIZACAO DtaAtualizacao
					FROM TOY_PARAMETRO_REVALIDACAO
						 WHERE EMPRESA = :Empresa AND REVENDA = :Revenda ";

            // The request's Familia value is compared with CODIGO_SERIE. A null Familia leaves
            // this filter out, so every series of the dealer is returned.
            if (request.Familia != null)
            {
                SQL += " AND CODIGO_SERIE = :Familia ";
            }

            // The date bounds are inclusive. Both bounds give BETWEEN, only DtaAtualizacaoMax
            // gives <=, only DtaAtualizacaoMin gives >=, and neither adds no date filter. For
            // example, with only the minimum set, a row updated exactly at that minimum is kept.
            if (request.DtaAtualizacaoMax != null)
            {
                if (request.DtaAtualizacaoMin != null)
                {
                    SQL += " AND DTA_ATUALIZACAO BETWEEN :DtaAtualizacaoMin AND :DtaAtualizacaoMax ";
                }
                else
                {
                    SQL += " AND DTA_ATUALIZACAO <= :DtaAtualizacaoMax ";
                }
            }
            else if (request.DtaAtualizacaoMin != null)
            {
                SQL += " AND DTA_ATUALIZACAO >= :DtaAtualizacaoMin ";
            }

            return DbContext.ObterLista<ToyParametroRevalidacaoModel>(SQL, request, transaction, true);
        }

        //------------------------------------------------------------------------
        // Nome:	ObterRegistroToyParametroRevalidacao
        // Criação:	16/03/2022 09:33:22
        // Descrição:	Obtém o registro da tabela TOY_PARAMETRO_REVALIDACAO de acordo com sua informação de chave primária
        //------------------------------------------------------------------------

        public ToyParametroRevalidacaoModel ObterRegistroToyParametroRevalidacao(ToyParametroRevalidacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string SQL = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CODIGO_SERIE CodigoSerie,
						DIAS_VALIDADE DiasValidade,
						DIAS_AVISO_VALIDADE DiasAvisoValidade,
						DIAS_REVALIDADE DiasRevalidade,
						DIAS_AVISO_REVALIDADE DiasAvisoRevalidade,
						DTA_ATUALIZACAO DtaAtualizacao
					FROM TOY_PARAMETRO_REVALIDACAO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CODIGO_SERIE = :CodigoSerie";

            // Looks up one row by the full three-column key taken from identificadorRegistro.
            return DbContext.Obter<ToyParametroRevalidacaoModel>(SQL, identificadorRegistro, transaction);
        }

        //------------------------------------------------------------------------
        // Nome:	CriaRegistroToyParametroRevalidacao
        // Criação:	16/03/2022 09:33:25
        // Descrição:	Cria um novo registro na tabela TOY_PARAMETRO_REVALIDACAO
        //------------------------------------------------------------------------

        public String CriaRegistroToyParametroRevalidacao(ToyParametroRevalidacaoModel registro, IDbTransaction transaction = null)
        {
            // The dialect name tells CNPUtils.DataPSql which date literal syntax to produce. This
            // is needed because the timestamp is written into the SQL text rather than bound as a
            // parameter.
            string banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // DTA_ATUALIZACAO always comes from DateTime.Now, so any DtaAtualizacao value on
            // registro is ignored.
            var Sql = $@"INSERT INTO TOY_PARAMETRO_REVALIDACAO (
					EMPRESA,
					REVENDA,
					CODIGO_SERIE,
					DIAS_VALIDADE,
					DIAS_AVISO_VALIDADE,
					DIAS_REVALIDADE,
					DIAS_AVISO_REVALIDADE,
					DTA_ATUALIZACAO)
					VALUES (
					:Empresa,
					:Revenda,
					:CodigoSerie,
					:DiasValidade,
					:DiasAvisoValidade,
					:DiasRevalidade,
					:DiasAvisoRevalidade,
					{CNPUtils.DataPSql(DateTime.Now, banco)})";

            // This method has no try/catch, so insert errors reach the caller unwrapped, unlike in
            // the update and delete methods.
            if (DbContext.Execute(Sql, registro, transaction, true) > 0)
                return $"Registro gravado com sucesso";
            else
                return $"Nenhum registro foi gravado";
        }

        //------------------------------------------------------------------------
        // Nome:	AlteraRegistroToyParametroRevalidacao
        // Criação:	16/03/2022 09:33:28
        // Descrição:	Altera o registro da tabela TOY_PARAMETRO_REVALIDACAO de acordo com sua informação de chave primária
        //------------------------------------------------------------------------

        public String AlteraRegistroToyParametroRevalidacao(ToyParametroRevalidacaoModel registro
         , ToyParametroRevalidacaoBaseModel identificadorRegistro
       , IDbTransaction transaction = null)
        {
            string banco = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

            // The SET list also rewrites the key columns, so a row can be moved to a new EMPRESA,
            // REVENDA or CODIGO_SERIE. The WHERE clause finds the row by the Original* values.
            var Sql = $@"UPDATE TOY_PARAMETRO_REVALIDACAO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CODIGO_SERIE = :CodigoSerie,
						DIAS_VALIDADE = :DiasValidade,
						DIAS_AVISO_VALIDADE = :DiasAvisoValidade,
						DIAS_REVALIDADE = :DiasRevalidade,
						DIAS_AVISO_REVALIDADE = :DiasAvisoRevalidade,
						DTA_ATUALIZACAO = {CNPUtils.DataPSql(DateTime.Now, banco)}
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CODIGO_SERIE = :OriginalCodigoSerie";

            try
            {
                // ToyParametroRevalidacaoUpdateModel is built from registro and
                // identificadorRegistro, so one object supplies both the new values and the
                // Original* key parameters.
                if (DbContext.Execute(Sql, new ToyParametroRevalidacaoUpdateModel(registro, identificadorRegistro), transaction, true) > 0)
                    return $"Registro atualizado com sucesso";
                else
                    return $"Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException($@"Erro ao atualizar registro na tabela 'TOY_PARAMETRO_REVALIDACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
            }
        }

        //------------------------------------------------------------------------
        // Nome:	ExcluiRegistroToyParametroRevalidacao
        // Criação:	16/03/2022 09:33:31
        // Descrição:	Exclui o registro da tabela TOY_PARAMETRO_REVALIDACAO de acordo com sua informação de chave primária
        //------------------------------------------------------------------------
        public String ExcluiRegistroToyParametroRevalidacao(int Empresa, int Revenda, string CodigoSerie, IDbTransaction transaction = null)
        {
            var Sql = @"DELETE FROM TOY_PARAMETRO_REVALIDACAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CODIGO_SERIE = :CodigoSerie";

            try
            {
                // A ToyParametroRevalidacaoModel is built only to carry the three key values as
                // bind parameters. Its other fields stay unset because the DELETE does not use
                // them.
                int retorno = DbContext.Execute(Sql, new ToyParametroRevalidacaoModel { Empresa = Empresa, Revenda = Revenda, CodigoSerie = CodigoSerie }, transaction, true);
                // The message includes the affected count, for example '1 registro(s) excluído(s)
                // com sucesso' when one row matched.
                if (retorno > 0)
                    return $"{retorno.ToString()} registro(s) excluído(s) com sucesso";
                else
                    return $"Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException($@"Erro ao excluir registro na tabela 'TOY_PARAMETRO_REVALIDACAO'." + ex.ToString());
            }
        }

        public int ObterDiasValidade(int Empresa, int Revenda, string Modelo)
        {
            try
            {
                // The model is linked to its series through VEI_MODELO.SERIE_CODE within the same
                // EMPRESA. If several rows match, max picks the largest day count. If none match,
                // coalesce returns 0, so Rows[0][0] always exists. Apostrophes in Modelo are
                // doubled to stay inside the string literal, and a null Modelo is compared against
                // an empty string.
                string sql = $@"select coalesce(max(TPR.DIAS_VALIDADE), 0) as DiasValidade
                                  from TOY_PARAMETRO_REVALIDACAO TPR, VEI_MODELO VM
                                 where VM.EMPRESA = TPR.EMPRESA
                                   and VM.SERIE_CODE = TPR.CODIGO_SERIE
                                   and VM.MODELO = '{Modelo?.Replace("'", "''")}'
                                   and TPR.EMPRESA = {Empresa}
                                   and TPR.REVENDA = {Revenda} ";
                return int.Parse(Conexao.GetInstance().GetData(sql).Tables[0].Rows[0][0].ToString());
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception whose message names the model and
                // ends with the original message.
                throw new Exception("Falha ao buscar a quantidade de dias para validação do modelo " + Modelo + " na TOY_PARAMETRO_REVALIDACAO. " + ex.Message);
            }
        }
    }
}
