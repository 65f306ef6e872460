/*
 * Reads the contact-function URL configured for a company and resale, checks whether a contact
 * function exists, inserts one, and lists all of them sorted by name, all through the database
 * context passed to the base module. The insert runs inside a transaction the caller supplies.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
	public class RennotiaFuncaoContatoEntradaModulo : BaseModulo
	{
		public RennotiaFuncaoContatoEntradaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public string ObterUrlFuncaoContato(RennotiaParametroAgendamentoFuncaoContatoModel request)
		{
			var sql = @"SELECT 
						  P.URL_FUNCAO_CONTATO 
						FROM 
						  RENNOTIA_PARAMETRO P 
						WHERE
						  P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

			return DbContext.ExecuteScalar<string>(sql, request);
		}

		public bool RemoverFuncaoContato(RennotiaFuncaoContatoEntradaModel registro)
		{
			// A null record or blank IdContato returns true without querying, so it is treated the
			// same as an ID that exists.
			if (registro == null || string.IsNullOrWhiteSpace(registro.IdContato))
			{
				return true;
			}

			var sql = @"SELECT 1 FROM RENNOTIA_FUNCAO_CONTATO C WHERE C.ID_CONTATO = :IdContato";

			int? retorno = DbContext.ExecuteScalar<int?>(sql, registro);

			// SELECT 1 yields 1 only when a row with that ID exists.
			return retorno == 1;
		}
		public string CriarFuncaoContato(RennotiaFuncaoContatoEntradaModel registro, System.Data.IDbTransaction transaction)
		{
			if (registro == null || string.IsNullOrWhiteSpace(registro.IdContato))
			{
				return "Nenhum registro foi gravado, parâmetros inválidos.";
			}

			var sql = @" INSERT INTO RENNOTIA_FUNCAO_CONTATO (
							ID_CONTATO,
							NOME,
							DATA_IMPORTACAO)
						VALUES (
							:IdContato,
							:Nome,
							:DataImportacao)";

			// The caller's transaction is passed through, so commit or rollback is left to the
			// caller.
			if (DbContext.Execute(sql, registro, transaction, true) > 0)
			{
				return "Registro gravado com sucesso.";
			}

			return "Nenhum registro foi gravado.";
		}

		public List<RennotiaFuncaoContatoEntradaModel> ListaCargosRennotia()
		{
			// Only the ID and name are read, aliased to the model's property names, so
			// DataImportacao stays unset in the results.
			var sql = @" SELECT ID_CONTATO IdContato, NOME Nome FROM RENNOTIA_FUNCAO_CONTATO ORDER BY NOME ";

			var retorno = DbContext.ObterLista<RennotiaFuncaoContatoEntradaModel>(sql);

			return retorno;
		}
	}
}
