/*
 * Syncs RENNOTIA opportunity statuses for a company and dealer. The endpoint URL comes from
 * RENNOTIA_PARAMETRO. RemoverStatusOportunidade reports whether a record needs no insert, and
 * CriarStatusOportunidade inserts it within the caller's transaction. ListaStatusOportunidade
 * returns the active rows.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaStatusOportunidadeModulo : BaseModulo
    {
        public RennotiaStatusOportunidadeModulo() { }
        public RennotiaStatusOportunidadeModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// :Empresa and :Revenda are bound from the request's properties of the same name.
        /// </summary>
        public string ObterUrlStatusOportunidade(RennotiaParametroAgendamentoStatusOportunidadeModel request)
        {
            string sql = @"SELECT P.URL_STATUS_OPORTUNIDADE FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.ExecuteScalar<string>(sql, request);
        }

        public Boolean RemoverStatusOportunidade(RennotiaStatusOportunidadeModel registro)
        {
            // A null record or blank id answers true, the same as an already stored one, so
            // nothing gets inserted for it.
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdStatusOportunidade))
            {
                return true;
            }
            else
            {
                string sql = @"SELECT 1 FROM RENNOTIA_STATUS_OPORTUNIDADE S WHERE S.ID_STATUS_OPORTUNIDADE = :IdStatusOportunidade";
                // True only when a row with this id exists; no row leaves the nullable scalar
                // without a value, which is not equal to 1.
                return DbContext.ExecuteScalar<Int32?>(sql, registro) == 1;
            }
        }

        public String CriarStatusOportunidade(RennotiaStatusOportunidadeModel registro, IDbTransaction transaction)
        {
            // Invalid input returns a message instead of throwing, so callers must read the text.
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdStatusOportunidade))
            {
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }
            else
            {
                string sql = @"INSERT INTO RENNOTIA_STATUS_OPORTUNIDADE (
							ID_STATUS_OPORTUNIDADE,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO_OPORTUNIDADE,
							CODIGO_OPORTUNIDADE,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdStatusOportunidade,
							:Empresa,
							:Revenda,
							:Situacao,
							:DescricaoOportunidade,
							:CodigoOportunidade,
							:DataCriacao,
							:DataImportacao)";

                // The insert joins the caller's transaction and commits or rolls back with it.
                int rows = DbContext.Execute(sql, registro, transaction);
                return (rows > 0) ? "Registro gravado com sucesso." : "Nenhum registro foi gravado.";
            }
        }

        public List<RennotiaStatusOportunidadeModel> ListaStatusOportunidade(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Aliases match the model's property names. A null SITUACAO counts as active, and the
            // uppercase prefix test keeps 'Ativo' but drops 'INATIVO'.
            string sql = @"SELECT ID_STATUS_OPORTUNIDADE IdStatusOportunidade,
							   EMPRESA Empresa,
							   REVENDA as Revenda,
                               CODIGO_OPORTUNIDADE CodigoOportunidade, 
                               DESCRICAO_OPORTUNIDADE DescricaoOportunidade, 
                               SITUACAO Situacao,
							   DATA_CRIACAO DataCriacao,
							   DATA_IMPORTACAO DataImportacao
					      FROM RENNOTIA_STATUS_OPORTUNIDADE
						 WHERE EMPRESA = :empresa
			               AND REVENDA = :revenda
						   AND UPPER( COALESCE( SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
                      ORDER BY DESCRICAO_OPORTUNIDADE";

            // The anonymous object's member names supply :empresa and :revenda.
            return DbContext.ObterLista<RennotiaStatusOportunidadeModel>(sql, new {empresa, revenda}, transaction);
        }
    }
}
