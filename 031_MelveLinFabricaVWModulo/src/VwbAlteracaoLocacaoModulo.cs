/*
 * Reads, inserts and updates rows of VWB_ALTERACAO_LOCACAO, each identified by company, branch,
 * stock item and generation date. Each method binds the model's properties by name and forwards an
 * optional transaction to DbContext. None of them checks how many rows were affected.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class VwbAlteracaoLocacaoModulo : BaseModulo
    {

        public VwbAlteracaoLocacaoModel ObterRegistroVwbAlteracaoLocacao(VwbAlteracaoLocacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
										EMPRESA Empresa,
										REVENDA Revenda,
										ITEM_ESTOQUE ItemEstoque,
										DTA_GERACAO DtaGeracao,
										LOCACAO Locacao,
										CODIGO_PECA CodigoPeca,
										DTA_TRANSMISSAO DtaTransmissao,
										NUM_TRANSMISSAO NumTransmissao,
										INCLUIDO Incluido
									FROM
										VWB_ALTERACAO_LOCACAO
									WHERE 
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND ITEM_ESTOQUE = :ItemEstoque
										AND DTA_GERACAO = :DtaGeracao";

            // Returns a single row matching the four key values in the identifier.
            return DbContext.Obter<VwbAlteracaoLocacaoModel>(query, identificadorRegistro, transaction);
        }

        public void CriaRegistroVwbAlteracaoLocacao(VwbAlteracaoLocacaoModel registro, IDbTransaction transaction = null)
        {
            string query = @"INSERT
									INTO
									VWB_ALTERACAO_LOCACAO (
									EMPRESA,
									REVENDA,
									ITEM_ESTOQUE,
									DTA_GERACAO,
									LOCACAO,
									CODIGO_PECA,
									DTA_TRANSMISSAO,
									NUM_TRANSMISSAO,
									INCLUIDO)
								VALUES (
								:Empresa,
								:Revenda,
								:ItemEstoque,
								:DtaGeracao,
								:Locacao,
								:CodigoPeca,
								:DtaTransmissao,
								:NumTransmissao,
								:Incluido)";
            // The affected-row count is discarded, so callers get no signal if nothing was
            // inserted.
            DbContext.Execute(query, registro, transaction);
        }

        public void AlteraRegistroVwbAlteracaoLocacao(VwbAlteracaoLocacaoModel registro, IDbTransaction transaction = null)
        {
            string query = @"UPDATE
									VWB_ALTERACAO_LOCACAO
								SET 
									EMPRESA = :Empresa,
									REVENDA = :Revenda,
									ITEM_ESTOQUE = :ItemEstoque,
									DTA_GERACAO = :DtaGeracao,
									LOCACAO = :Locacao,
									CODIGO_PECA = :CodigoPeca,
									DTA_TRANSMISSAO = :DtaTransmissao,
									NUM_TRANSMISSAO = :NumTransmissao,
									INCLUIDO = :Incluido
								WHERE
									EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND ITEM_ESTOQUE = :ItemEstoque
									AND DTA_GERACAO = :DtaGeracao";
            // SET and WHERE bind the same parameters, so the key columns are rewritten with their
            // own values. Only the location, part code and transmission fields can actually
            // change, and a key that matches no row updates nothing silently.
            DbContext.Execute(query, registro, transaction);
        }
    }
}
