/*
 * Reads, inserts, updates and deletes rows of PEC_COR_ITEM_ESTOQUE (ID, NOME), and builds a
 * SelRegistro lookup over the same table. Insert, update and delete call
 * FuncoesGerais.GravaLogAlteracao with codes "I", "A" and "E" only when the statement affects at
 * least one row. Update and delete first read the current row through
 * ObterRegistroPecCorItemEstoque so the log receives the state before the change. Missing input is
 * rejected with a BeltaroException carrying HTTP 412.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Pecas.Modulos
{
    public class PecCorItemEstoqueModulo : BaseModulo
    {
        /// <summary>
        /// Used only to generate new IDs; the log calls create their own FuncoesGerais instances.
        /// </summary>
        private FuncoesGerais funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// The query has no WHERE clause, so every color row is returned.
        /// </summary>
        public List<PecCorItemEstoqueModel> GetPecCorItemEstoque(PecCorItemEstoqueModel registro = null)
        {
            string query = @"SELECT ID Id, NOME Nome FROM PEC_COR_ITEM_ESTOQUE ";
            return DbContext.ObterLista<PecCorItemEstoqueModel>(query, new { });
        }

        public PecCorItemEstoqueModel ObterRegistroPecCorItemEstoque(PecCorItemEstoqueBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						ID Id,
						NOME Nome
					FROM PEC_COR_ITEM_ESTOQUE 
					WHERE 
						ID = :Id";
            // The optional transaction lets this read take part in a caller's transaction.
            return DbContext.Obter<PecCorItemEstoqueModel>(query, identificadorRegistro, transaction);

        }

        public string PostPecCorItemEstoque(PecCorItemEstoqueModel registro)
        {
            string response = string.Empty;

            // Whitespace-only names count as missing, as do null and empty ones.
            if (string.IsNullOrWhiteSpace(registro.Nome))
            {
                throw new BeltaroException("Nenhum Nome informado!", httpCode: (int)StatusCodes.Status412PreconditionFailed);

            }

            // An Id of 0 is replaced by the next number for ID from BuscaProximoNumero; a non-zero
            // Id is inserted as given.
            if (registro.Id == 0)
                registro.Id = funcoesGerais.BuscaProximoNumero(1, 1, "PEC_COR_ITEM_ESTOQUE", "ID", 1, "", 0);

            string query = @"INSERT INTO PEC_COR_ITEM_ESTOQUE (ID,
					NOME) VALUES (:Id,
					:Nome)";

            if (DbContext.Execute(query, registro) > 0)
            {
                response = "Registro gravado com sucesso";
                // For an insert, the same record is passed as both the before and after images.
                new FuncoesGerais().GravaLogAlteracao(1, 1, "I", "PEC_COR_ITEM_ESTOQUE", $"{registro.Id}", registro, registro);
            }
            else
                response = "Nenhum registro foi gravado";

            return response;
        }

        public string PutPecCorItemEstoque(PecCorItemEstoqueModel registro)
        {
            string response = string.Empty;
            if (string.IsNullOrWhiteSpace(registro.Nome))
            {
                throw new BeltaroException("Nenhum Nome informado!", httpCode: (int)StatusCodes.Status412PreconditionFailed);
            }
            // The old row is read before the update so the log can show the previous name; if the
            // Id does not exist, the UPDATE affects 0 rows and nothing is logged.
            PecCorItemEstoqueModel antes = ObterRegistroPecCorItemEstoque(new PecCorItemEstoqueBaseModel { Id = registro.Id });

            string query = @"UPDATE PEC_COR_ITEM_ESTOQUE SET 
					NOME = :Nome WHERE ID = :Id";

            if (DbContext.Execute(query, new { Id = registro.Id, registro.Nome }) > 0)
            {
                response = "Registro gravado com sucesso";
                new FuncoesGerais().GravaLogAlteracao(1, 1, "A", "PEC_COR_ITEM_ESTOQUE", $"{registro.Id}", antes, registro);
            }
            else
                response = "Nenhum registro foi gravado";

            return response;
        }

        public string DeletePecCorItemEstoque(int identificadorRegistro)
        {
            string response = string.Empty;
            // 0 is treated as "no ID", so it is rejected before any database access.
            if (identificadorRegistro == 0)
            {
                throw new BeltaroException("Nenhum ID informado!", httpCode: (int)StatusCodes.Status412PreconditionFailed);
            }
            PecCorItemEstoqueModel antes = ObterRegistroPecCorItemEstoque(new PecCorItemEstoqueBaseModel { Id = identificadorRegistro });

            string query = @"DELETE FROM PEC_COR_ITEM_ESTOQUE WHERE ID = :identificadorRegistro";
            if (DbContext.Execute(query, new { identificadorRegistro }) > 0)
            {
                response = "Registro excluído com sucesso";
                // A delete has no after state, so the row read beforehand is passed as both
                // images.
                new FuncoesGerais().GravaLogAlteracao(1, 1, "E", "PEC_COR_ITEM_ESTOQUE", $"{identificadorRegistro}", antes, antes);
            }
            else
                response = "Nenhum registro foi atualizado";
            return response;
        }

        public SelRegistro SelRegistroCorItemEstoque(SelRegistroCorItemEstoqueRequest filtro)
        {
            //Monta Objeto SelRegistro com as Opções para Pesquisa
             SelRegistro selRegistro = new SelRegistro();
             selRegistro.fCampoChave = "Cód.";
             selRegistro.fChaveTipoString = false;
             selRegistro.fSeparadorCampo = ".";
             selRegistro.fSeparadorRegistro = ",";
             // The two captions line up in order with the ID and NOME columns of fCommandText;
             // "Cód." is named as the key and "Descrição" as the description.
             selRegistro.Colunas = new string[] { "Cód.", "Descrição"};
             selRegistro.fCommandText = @"select ID, NOME from PEC_COR_ITEM_ESTOQUE";
             selRegistro.fMultiplaEscolha = false;
             selRegistro.fCampoDescricao = "Descrição";
             // The caller's Selecionados value is handed to the selector before execute runs.
             selRegistro.fSelecionados = filtro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }
    }
}
