/*
 * Reads and maintains FAT_CFOP_UF, whose rows are keyed by empresa, revenda, fiscal operation code
 * and UF and hold ICMS destination, sharing and FCP rates. Every method runs on the module's
 * DbContext with named parameters bound from anonymous objects or models, and all except the FCP
 * lookup accept an optional IDbTransaction. Writes return status messages based on the affected
 * row count. Update and delete wrap database errors in a 412 exception whose text includes the
 * full original exception.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCfopUfModulo : BaseModulo
    {

        #region [ Constructors ]

        /// <summary>
        /// Passes null to the context constructor.
        /// </summary>
        public FatCfopUfModulo() : this(null) { }

        public FatCfopUfModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #endregion
        #region [ Methods ]
        /// <summary>
        /// Método que retorna aliq_fcp_st
        /// </summary>
        public double? RetornaAliqFcpSt(int empresa, int revenda, int? codfiscalOperacao, string uf)
        {
            // Selects only the FCP ST rate for the four-part key.
            string sql = $@"select ALIQ_FCP_ST from FAT_CFOP_UF 
                where EMPRESA = :empresa
                 and REVENDA = :revenda
                 and CODFISCAL_OPERACAO = :codfiscalOperacao
                 and UF = :uf ";

            // Runs without a transaction, and the result type is nullable.
            return DbContext.ExecuteScalar<double?>(sql, new
            {
                empresa,//: integer
                revenda,//: integer
                codfiscalOperacao,//: integer
                uf,
            });
        }
        #endregion

        #region [ CRUD ]
        public List<FatCfopUfModel> ObterListaFatCfopUf(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CODFISCAL_OPERACAO CodfiscalOperacao,
						UF Uf,
						ALIQ_ICMS_UF_DESTINO AliqIcmsUfDestino,
						ALIQ_ICMS_UF_ENVOLVI AliqIcmsUfEnvolvi,
						ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre,
						PCT_BASE PctBase,
						PER_ACRESCIMO_PARTILHA PerAcrescimoPartilha,
						ALIQ_FCP_ST AliqFcpSt
					FROM FAT_CFOP_UF
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // Returns every row of one empresa and revenda, with columns mapped onto the model's
            // property names.
            return this.DbContext.ObterLista<FatCfopUfModel>(sql, new { empresa, revenda }, transaction);
        }

        public FatCfopUfModel ObterRegistroFatCfopUf(FatCfopUfBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CODFISCAL_OPERACAO CodfiscalOperacao,
						UF Uf,
						ALIQ_ICMS_UF_DESTINO AliqIcmsUfDestino,
						ALIQ_ICMS_UF_ENVOLVI AliqIcmsUfEnvolvi,
						ALIQ_ICMS_COMB_POBRE AliqIcmsCombPobre,
						PCT_BASE PctBase,
						PER_ACRESCIMO_PARTILHA PerAcrescimoPartilha,
						ALIQ_FCP_ST AliqFcpSt
					FROM FAT_CFOP_UF 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CODFISCAL_OPERACAO = :CodfiscalOperacao
					AND UF = :Uf";

            // The identifier's Empresa, Revenda, CodfiscalOperacao and Uf properties bind the four
            // key parameters.
            return DbContext.Obter<FatCfopUfModel>(sql, identificadorRegistro, transaction);

        }


        public string CriaRegistroFatCfopUf(FatCfopUfModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO FAT_CFOP_UF (
					EMPRESA,
					REVENDA,
					CODFISCAL_OPERACAO,
					UF,
					ALIQ_ICMS_UF_DESTINO,
					ALIQ_ICMS_UF_ENVOLVI,
					ALIQ_ICMS_COMB_POBRE,
					PCT_BASE,
					PER_ACRESCIMO_PARTILHA,
					ALIQ_FCP_ST)
					VALUES (
					:Empresa,
					:Revenda,
					:CodfiscalOperacao,
					:Uf,
					:AliqIcmsUfDestino,
					:AliqIcmsUfEnvolvi,
					:AliqIcmsCombPobre,
					:PctBase,
					:PerAcrescimoPartilha,
					:AliqFcpSt)";

            // A count above zero means the insert succeeded; zero gives the "nothing recorded"
            // message.
            return DbContext.Execute(sql, registro, transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";

        }

        /// <summary>
        /// registro holds the new values, key included, while identificadorRegistro names the row
        /// as it stands now.
        /// </summary>
        public string AlteraRegistroFatCfopUf(FatCfopUfModel registro, FatCfopUfBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE FAT_CFOP_UF SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CODFISCAL_OPERACAO = :CodfiscalOperacao,
						UF = :Uf,
						ALIQ_ICMS_UF_DESTINO = :AliqIcmsUfDestino,
						ALIQ_ICMS_UF_ENVOLVI = :AliqIcmsUfEnvolvi,
						ALIQ_ICMS_COMB_POBRE = :AliqIcmsCombPobre,
						PCT_BASE = :PctBase,
						PER_ACRESCIMO_PARTILHA = :PerAcrescimoPartilha,
						ALIQ_FCP_ST = :AliqFcpSt
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CODFISCAL_OPERACAO = :OriginalCodfiscalOperacao
					AND UF = :OriginalUf";
            try
            {
                // FatCfopUfUpdateModel combines both inputs, so the SET uses the new values and
                // the WHERE uses the Original parameters; a change of key is applied this way.
                return DbContext.Execute(sql, new FatCfopUfUpdateModel(registro, identificadorRegistro), transaction) > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any error becomes a 412 exception whose message appends the full exception text.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_CFOP_UF'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }

        }

        public string ExcluiRegistroFatCfopUf(int empresa, int Revenda, int codfiscalOperacao, string uf, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM FAT_CFOP_UF WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CODFISCAL_OPERACAO = :CodfiscalOperacao
					AND UF = :Uf";
            try
            {
                // The model only carries the four key values as parameters.
                int resultado = DbContext.Execute(sql, new FatCfopUfModel { Empresa = empresa, Revenda = Revenda, CodfiscalOperacao = codfiscalOperacao, Uf = uf }, transaction);
                // Example: removing two rows gives "2 registro(s) excluído(s) com sucesso".
                return resultado > 0 ? resultado.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'FAT_CFOP_UF'." + ex.ToString(), null, 412);
            }
        }

        #endregion
    }
}
