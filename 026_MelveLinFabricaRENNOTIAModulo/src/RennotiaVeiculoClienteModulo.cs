/*
 * Handles RENNOTIA customer vehicles. The URL is read per company and dealer, and RemoverRegistro
 * decides from two lookups whether an incoming record needs no insert. CriarRegistro then inserts
 * it within the caller's transaction.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaVeiculoClienteModulo : BaseModulo
    {
        public RennotiaVeiculoClienteModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// :Empresa and :Revenda are bound from the request's properties.
        /// </summary>
        public string ObterUrl(RennotiaParametroAgendamentoVeiculoClienteModel request)
        {
            string sql = @"SELECT P.URL_VEICULO_CLIENTE FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            return DbContext.ExecuteScalar<string>(sql, request);
        }

        public bool RemoverRegistro(RennotiaVeiculoClienteModel registro)
        {
            // A null record or blank id answers true, so no insert follows.
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdVeiculoCliente))
            {
                return true;
            }
            else
            {
                string sqlVeiculoCliente = @"SELECT 1 FROM RENNOTIA_VEICULO_CLIENTE M WHERE M.ID_VEICULO_CLIENTE = :IdVeiculoCliente";
                // :SerieVeiculo binds to the model's SerieVeiculo and is compared with the series
                // table's id.
                string sqlSerieVeiculo = @"SELECT 1 FROM RENNOTIA_SERIE_VEICULO M WHERE M.ID_SERIE_VEICULO = :SerieVeiculo";

                int? existeVeiculoCliente = DbContext.ExecuteScalar<int?>(sqlVeiculoCliente, registro);
                // Starting at 1 means the series check passes when the record carries no series.
                int? existeSerieVeiculo = 1;
                if (registro.SerieVeiculo != null)
                {
                    existeSerieVeiculo = DbContext.ExecuteScalar<int?>(sqlSerieVeiculo, registro);
                }

                // True when the vehicle-client row exists, or when a series was given but its
                // lookup found no row. For example, a new id whose series is found answers false.
                // A new id whose series lookup returns no value answers true.
                return existeVeiculoCliente == 1 || !existeSerieVeiculo.HasValue;
            }
        }

        public string CriarRegistro(RennotiaVeiculoClienteModel registro, IDbTransaction transaction)
        {
            if (registro == null || string.IsNullOrWhiteSpace(registro.IdVeiculoCliente))
            {
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }
            else
            {
                string sql = @"INSERT INTO RENNOTIA_VEICULO_CLIENTE (
							ID_VEICULO_CLIENTE,
							EMPRESA,
							REVENDA,
							SITUACAO,
							ID_CLIENTE_RENNOTIA,
							SERIE_VEICULO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdVeiculoCliente,
							:Empresa,
							:Revenda,
							:Situacao,
							:IdClienteRennotia,
							:SerieVeiculo,
							:DataCriacao,
							:DataImportacao)";

                // The insert joins the caller's transaction, and its row count picks the message.
                int rows = DbContext.Execute(sql, registro, transaction);
                return (rows > 0) ? "Registro gravado com sucesso." : "Nenhum registro foi gravado.";
            }
        }
    }
}
