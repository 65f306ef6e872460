using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Módulo de acesso a dados das Aplicações (segmentos de perfil de vendas) importadas do CRM
    /// (tabela RENNOTIA_APLICACAO), como o de Implementos.
    /// </summary>
    public class RennotiaAplicacaoModulo : BaseModulo
    {
        public RennotiaAplicacaoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Endereço do serviço de aplicações configurado para a empresa / revenda do pedido.
        /// </summary>
        public string ObterUrl(RennotiaParametroAgendamentoAplicacaoModel request)
        {
            string query =
                @"SELECT P.URL_APLICACAO 
                    FROM RENNOTIA_PARAMETRO P 
                    WHERE P.EMPRESA = :Empresa
	                    AND P.REVENDA = :Revenda";

            return this.DbContext.ExecuteScalar<string>(query, new { request.Empresa, request.Revenda });
        }

        /// <summary>
        /// True quando a aplicação já está gravada ou não tem id, para ser tirada da importação.
        /// </summary>
        public bool RemoverRegistro(RennotiaAplicacaoModel registro)
        {
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdAplicacao))
            {
                return true;
            }

            string query =
                @"SELECT 1 
                    FROM RENNOTIA_APLICACAO M 
                    WHERE M.ID_APLICACAO = :IdAplicacao";

            int? aplicacaoExiste = this.DbContext.ExecuteScalar<int?>(query, new { registro.IdAplicacao });

            return (aplicacaoExiste.GetValueOrDefault() == 1);
        }

        /// <summary>
        /// Grava uma aplicação importada, na transação de quem chama.
        /// </summary>
        public string CriarRegistro(RennotiaAplicacaoModel registro, IDbTransaction transaction)
        {
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdAplicacao))
            {
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }

            string sql =
                @"INSERT INTO RENNOTIA_APLICACAO (
							ID_APLICACAO,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdAplicacao,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:DataCriacao,
							:DataImportacao)";

            int linhasAfetadas = this.DbContext.Execute(sql, registro, transaction);

            if (linhasAfetadas > 0)
            {
                return "Registro gravado com sucesso.";
            }

            return "Nenhum registro foi gravado.";
        }
    }
}
