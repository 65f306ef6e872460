using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Módulo de acesso a dados de cadastro de Alterações Veiculares (agendamento).
    /// </summary>
    public class RennotiaAltVeicularModulo : BaseModulo
    {
        /// <summary>
        /// Construtor principal
        /// </summary>
        /// <param name="dbContext">Contexto de banco de dados.</param>
        public RennotiaAltVeicularModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Reads the vehicle alteration service address configured for the request's company and
        /// branch.
        /// </summary>
        public string ObterUrl(RennotiaParametroAgendamentoAltVeicularModel request)
        {
            string query =
                @"SELECT P.URL_ALT_VEICULAR 
                    FROM RENNOTIA_PARAMETRO P 
                    WHERE P.EMPRESA = :Empresa
	                    AND P.REVENDA = :Revenda";

            return this.DbContext.ExecuteScalar<string>(query, new { request.Empresa, request.Revenda });
        }

        /// <summary>
        /// Verifica se um registro existe.
        /// </summary>
        /// <param name="registro">Registro a ser verificado.</param>
        /// <returns>True se o registro existir ou se os parâmetros forem inválidos, senão retorna false.</returns>
        public bool RemoverRegistro(RennotiaAltVeicularModel registro)
        {
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdAltVeicular))
            {
                return true;
            }

            string query =
                @"SELECT 1 
                    FROM RENNOTIA_ALT_VEICULAR M 
                    WHERE M.ID_ALT_VEICULAR = :IdAltVeicular";

            int? altVeicularExiste = this.DbContext.ExecuteScalar<int?>(query, new { registro.IdAltVeicular });

            return (altVeicularExiste.GetValueOrDefault() == 1);
        }

        /// <summary>
        /// Cria um registro de alteração veicular.
        /// </summary>
        /// <param name="registro">Registro contendo os dados da alteração veicular.</param>
        /// <param name="transaction">Transação do banco de dados.</param>
        /// <returns>Mensagem indicando se um registro foi gravado.</returns>
        public string CriarRegistro(RennotiaAltVeicularModel registro, IDbTransaction transaction)
        {
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdAltVeicular))
            {
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }

            string sql =
                @"INSERT INTO RENNOTIA_ALT_VEICULAR (
							ID_ALT_VEICULAR,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							FAMILIA_SERIE,
							SERIE_VEICULO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdAltVeicular,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:FamiliaSerie,
							:SerieVeiculo,
							:DataCriacao,
							:DataImportacao)";

            int linhasAfetadas = this.DbContext.Execute(sql, new
            {
                registro.IdAltVeicular,
                registro.Empresa,
                registro.Revenda,
                registro.Situacao,
                registro.Descricao,
                registro.FamiliaSerie,
                registro.SerieVeiculo,
                registro.DataCriacao,
                registro.DataImportacao
            }, transaction);

            if (linhasAfetadas > 0)
            {
                return "Registro gravado com sucesso.";
            }

            return "Nenhum registro foi gravado.";
        }
    }
}
