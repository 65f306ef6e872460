/*
 * Handles proposal-situation data for an Empresa and Revenda pair: the situation URL held in
 * RENNOTIA_PARAMETRO and the rows of RENNOTIA_SITUACAO_PROPOSTA. Only the creation method takes a
 * transaction; the reads run on the context without one. RemoverRegistro and CriarRegistro share
 * the same guard on a blank IdSituacaoProposta but answer it differently.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaSituacaoPropostaModulo: BaseModulo
    {
        public RennotiaSituacaoPropostaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        public string ObterUrl(RennotiaParametroAgendamentoSituacaoPropostaModel request) 
        {
            string sql = @"SELECT P.URL_SITUACAO_PROPOSTA FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            // Returns the URL_SITUACAO_PROPOSTA value for the request's Empresa and Revenda,
            // binding those two properties of the request.
            return DbContext.ExecuteScalar<string>(sql, request);
        }

        public List<RennotiaSituacaoPropostaModel> ObterListaSituacaoProposta(int empresa, int revenda)
        {
            var sql = @"SELECT 
                            MSP.ID_SITUACAO_PROPOSTA IdSituacaoProposta
                            , MSP.EMPRESA Empresa
                            , MSP.REVENDA Revenda
                            , MSP.SITUACAO Situacao
                            , MSP.DESCRICAO Descricao
                            , MSP.INDICE Indice
                            , MSP.DATA_CRIACAO DataCriacao
                            , MSP.DATA_IMPORTACAO DataImportacao 
                        FROM RENNOTIA_SITUACAO_PROPOSTA MSP 
                        WHERE MSP.EMPRESA = :Empresa 
                            AND MSP.REVENDA = :Revenda ";

            // The query has no ORDER BY, so rows come back in whatever order the database returns
            // them.
            return DbContext.ObterLista<RennotiaSituacaoPropostaModel>( sql, new { Empresa = empresa, Revenda = revenda } );
        }

        public bool RemoverRegistro(RennotiaSituacaoPropostaModel registro) 
        {
            // A null record or blank id returns true at once, without querying.
            if(registro is null || string.IsNullOrWhiteSpace(registro.IdSituacaoProposta)) { return true; }

            var sql = "SELECT 1 FROM RENNOTIA_SITUACAO_PROPOSTA M WHERE M.ID_SITUACAO_PROPOSTA = :IdSituacaoProposta";
            
            // Otherwise the result is true only when the query yields 1, meaning a row with this
            // IdSituacaoProposta exists.
            return DbContext.ExecuteScalar<int?>(sql, registro) == 1;
        }

        public string CriarRegistro(RennotiaSituacaoPropostaModel registro, IDbTransaction transaction)
        {
            // Invalid input returns a message instead of throwing, and no insert is attempted.
            if(registro is null || string.IsNullOrWhiteSpace(registro.IdSituacaoProposta)) return "Nenhum registro foi gravado, parâmetros inválidos.";
            
            var sql = @"INSERT INTO RENNOTIA_SITUACAO_PROPOSTA (
							ID_SITUACAO_PROPOSTA,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							INDICE,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdSituacaoProposta,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:Indice,
							:DataCriacao,
							:DataImportacao)";

            if (DbContext.Execute(sql, registro, transaction) > 0) return "Registro gravado com sucesso.";
            return "Nenhum registro foi gravado.";
        }
    }
}
