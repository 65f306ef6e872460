/*
 * Reads and inserts rows of RENNOTIA_SG_V2500 through the inherited DbContext, each row identified
 * by Empresa, Revenda, NroOs, TipoRegistro, CodRelPcServ and Contador. The shared column list
 * lives in SqlRennotiaSgV2500, which the lookup extends with its key filter, while the insert
 * writes every column that list selects.
 */
using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaSgV2500Modulo : BaseModulo
    {
        public RennotiaSgV2500Modulo()
        {

        }

        public RennotiaSgV2500Modulo(IMelveLinDbContext dbContext) : base(dbContext)
        {

        }

        /// <summary>
        /// Appends whereClause verbatim after the table name, so it must carry its own leading
        /// whitespace and WHERE keyword; a null or empty clause returns the unfiltered SELECT.
        /// </summary>
        private static string SqlRennotiaSgV2500(string whereClause)
        {
            var sql = @"SELECT
									EMPRESA Empresa,
									REVENDA Revenda,
									NRO_OS NroOs,
									TIPO_REGISTRO TipoRegistro,
									COD_REL_PC_SERV CodRelPcServ,
									CONTADOR Contador,
									DTA_REMESSA DtaRemessa,
									NUMERO_SG NumeroSg,
									STATUS Status,
									VLR_SG VlrSg,
									DTA_BAIXA DtaBaixa,
									NAO_ENVIADO NaoEnviado,
									STATUS_ITEM StatusItem
								FROM
									RENNOTIA_SG_V2500";

            if (!string.IsNullOrEmpty(whereClause))
            {
                sql += whereClause;
            }

            return sql;
        }

        public RennotiaSgV2500Model ObterSgV2500(RennotiaSgV2500BaseModel parametros, IDbTransaction transaction = null)
        {
            var sql = SqlRennotiaSgV2500(@"	WHERE
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND NRO_OS = :NroOs
										AND TIPO_REGISTRO = :TipoRegistro
										AND COD_REL_PC_SERV = :CodRelPcServ
										AND CONTADOR = :Contador");
            // The base model's properties bind to the six key placeholders.
            return DbContext.Obter<RennotiaSgV2500Model>(sql, parametros, transaction);
        }

        public void InserirRennotiaSgV2500(RennotiaSgV2500Model registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO RENNOTIA_SG_V2500 (
									EMPRESA,
									REVENDA,
									NRO_OS,
									TIPO_REGISTRO,
									COD_REL_PC_SERV,
									CONTADOR,
									DTA_REMESSA,
									NUMERO_SG,
									STATUS,
									VLR_SG,
									DTA_BAIXA,
									NAO_ENVIADO,
									STATUS_ITEM
									)
								VALUES (
									:Empresa,
									:Revenda,
									:NroOs,
									:TipoRegistro,
									:CodRelPcServ,
									:Contador,
									:DtaRemessa,
									:NumeroSg,
									:Status,
									:VlrSg,
									:DtaBaixa,
									:NaoEnviado,
									:StatusItem
									)";

            // The affected row count is discarded, so the caller gets no success or failure
            // message, and any exception from Execute propagates uncaught.
            DbContext.Execute(sql, registro, transaction);
        }
    }
}
