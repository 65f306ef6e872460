/*
 * Reads and writes RENNOTIA bus-operation data. ObterUrl reads the URL configured for a company
 * and dealer. The other two methods check for and insert RENNOTIA_OPER_ONIBUS records keyed by
 * IdOperOnibus, and they follow the same pattern as the lost-sale reason module.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaOperOnibusModulo : BaseModulo
    {
        public RennotiaOperOnibusModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public string ObterUrl(RennotiaParametroAgendamentoOperOnibusModel request)
        {
            var query = "SELECT P.URL_OPER_ONIBUS FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.ExecuteScalar<string>(query, request);
        }

        /// <summary>
        /// Returns true for a null record or a blank id. Otherwise it returns true only when a row
        /// with that id already exists.
        /// </summary>
        public bool RemoverRegistro(RennotiaOperOnibusModel registro)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdOperOnibus))
            {
                return true;
            }

            var query = "SELECT 1 FROM RENNOTIA_OPER_ONIBUS M WHERE M.ID_OPER_ONIBUS = :IdOperOnibus";

            var retorno = DbContext.ExecuteScalar<int?>(query, registro);

            return retorno == 1;
        }

        /// <summary>
        /// Inserts one row within the caller's transaction and returns a Portuguese status message.
        /// A null record or a blank id writes nothing.
        /// </summary>
        public string CriarRegistro(RennotiaOperOnibusModel registro, IDbTransaction transaction)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdOperOnibus))
            {
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }

            var query = @"INSERT INTO RENNOTIA_OPER_ONIBUS (
							ID_OPER_ONIBUS,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdOperOnibus,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:DataCriacao,
							:DataImportacao)";

            var retorno = DbContext.Execute(query, registro, transaction);
            return retorno > 0
                ? "Registro gravado com sucesso."
                : "Nenhum registro foi gravado.";
        }
    }
}
