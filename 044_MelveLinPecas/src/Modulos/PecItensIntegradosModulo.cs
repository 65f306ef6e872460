/*
 * Maintains the PEC_ITENS_INTEGRADOS rows that link a stock item to integrations, through the
 * database context inherited from BaseModulo. Reads join each link to PEC_INTEGRACOES to add the
 * integration's name. Inserts take a new id from FuncoesGerais.BuscaProximoNumero, and both
 * inserts and updates stamp DTA_ALTERACAO with the current local time before executing.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Pecas.Modulos
{
    public class PecItensIntegradosModulo : BaseModulo
    {
        /// <summary>
        /// Lists the links of one stock item within a company and revenda, ordered by integration
        /// id. The LEFT JOIN keeps links that have no matching integration row, leaving
        /// NomeIntegracao without a value for them.
        /// </summary>
        public List<PecItensIntegradosIntegracoesModel> ObterListaItensIntegradosIntegracoes(int empresa, int revenda, int itemEstoque)
        {
            string consulta = @"SELECT
								pii.EMPRESA Empresa,
								pii.REVENDA Revenda,
								pii.ID_ITEM_INTEGRADO IdItemIntegrado,
								pii.INTEGRACAO Integracao,
								pii.INTEGRADO Integrado,
								pii.ITEM_ESTOQUE ItemEstoque,
								pi.INTEGRACAO AS NomeIntegracao
							FROM
								PEC_ITENS_INTEGRADOS pii
							LEFT JOIN PEC_INTEGRACOES pi ON
								(pi.EMPRESA = pii.EMPRESA
									AND pi.REVENDA = pii.REVENDA
									AND pi.ID_INTEGRACAO = pii.INTEGRACAO)
							WHERE
								pii.EMPRESA = :Empresa
								AND pii.REVENDA = :Revenda
								AND pii.ITEM_ESTOQUE = :ItemEstoque
							ORDER BY
								pii.INTEGRACAO ASC";

            return DbContext.ObterLista<PecItensIntegradosIntegracoesModel>(consulta, new { empresa, revenda, itemEstoque });
        }

        public void CriarItensIntegrados(PecItensIntegradosModel parametros)
        {
            // The new id is written back into parametros, so the caller's object holds the
            // generated key once the call returns.
            parametros.IdItemIntegrado = (long)new FuncoesGerais().BuscaProximoNumero(1, 1, "PEC_ITENS_INTEGRADOS", "ID_ITEM_INTEGRADO");

            string consulta = @"INSERT
									INTO
									PEC_ITENS_INTEGRADOS (
								ID_ITEM_INTEGRADO,
									EMPRESA,
									REVENDA,
									INTEGRACAO,
									INTEGRADO,
									ITEM_ESTOQUE,
									DTA_ALTERACAO)
								VALUES (
								:IdItemIntegrado,
								:Empresa,
								:Revenda,
								:Integracao,
								:Integrado,
								:ItemEstoque,
								:DtaAlteracao)";

            // Set before Execute so that the :DtaAlteracao bind value is the insert time.
            parametros.DtaAlteracao = DateTime.Now;
            DbContext.Execute(consulta, parametros);
        }

        /// <summary>
        /// Matches the row by company, revenda, id and stock item, and changes only the
        /// integration, the INTEGRADO value and the change date.
        /// </summary>
        public void AlterarItensIntegrados(PecItensIntegradosModel parametros)
        {
            string consulta = @"UPDATE
									PEC_ITENS_INTEGRADOS
								SET
									INTEGRACAO = :Integracao,
									INTEGRADO = :Integrado,
									DTA_ALTERACAO = :DtaAlteracao
								WHERE
									EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND ID_ITEM_INTEGRADO = :IdItemIntegrado
									AND ITEM_ESTOQUE = :ItemEstoque";

            // Overwrites any date the caller supplied with the time of the update.
            parametros.DtaAlteracao = DateTime.Now;
            DbContext.Execute(consulta, parametros);
        }

        /// <summary>
        /// Deletes the row matching the company, revenda and id taken from parametros.
        /// </summary>
        public void ExcluirItensIntegrados(PecItensIntegradosBaseModel parametros, int itemEstoque)
        {
            string consulta = @"DELETE
								FROM
									PEC_ITENS_INTEGRADOS
								WHERE
									EMPRESA = :Empresa
									AND REVENDA = :Revenda
									AND ID_ITEM_INTEGRADO = :IdItemIntegrado";

            DbContext.Execute(consulta, parametros);
        }
    }
}
