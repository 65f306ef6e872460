/*
 * Reads and writes rows of PEC_ITEM_RELACAO, which pair a public item with a stock item for each
 * company, through the DbContext that BaseModulo supplies. Single-row lookups are keyed by company
 * plus public item. The create and update methods return a Portuguese message chosen by whether
 * any row was affected. Most methods accept an optional transaction so callers can group calls,
 * but AlteraRegistroPecItemRelacao and ItemSubstituido always run outside one.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public class PecItemRelacaoModulo : BaseModulo
    {
        public PecItemRelacaoModulo() : base() { }
        public PecItemRelacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        //obtencao do registro
        public List<PecItemRelacaoModel> ObterListaPecItemRelacao(int empresa)
        {
            var sql = $@"SELECT EMPRESA Empresa,
					ITEM_PUBLICO ItemPublico,
					ITEM_ESTOQUE ItemEstoque FROM PEC_ITEM_RELACAO {""} WHERE EMPRESA = :empresa ";

            // Returns every relation of the company, with no filter on item.
            return DbContext.ObterLista<PecItemRelacaoModel>(sql, new { empresa });
        }
        public PecItemRelacaoModel ObterRegistroPecItemRelacao(PecItemRelacaoBaseModel identificadorRegistro, IDbTransaction transaction = null) {
			var sql = $@"SELECT EMPRESA Empresa,
					ITEM_PUBLICO ItemPublico,
					ITEM_ESTOQUE ItemEstoque FROM PEC_ITEM_RELACAO WHERE EMPRESA = :Empresa
					AND ITEM_PUBLICO = :ItemPublico";

			// The :Empresa and :ItemPublico parameters are bound by name from the
			// identificadorRegistro object's properties.
			return DbContext.Obter<PecItemRelacaoModel>(sql, identificadorRegistro, transaction: transaction);
		}

        //gravar registro
        public string CriaRegistroPecItemRelacao(PecItemRelacaoModel registro, IDbTransaction transaction = null) {
			var sql = $@"INSERT INTO PEC_ITEM_RELACAO (EMPRESA,
					ITEM_PUBLICO,
					ITEM_ESTOQUE) VALUES (:Empresa,
					:ItemPublico,
					:ItemEstoque)";
			
			if (DbContext.Execute(sql, registro, transaction: transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

        //atualizar registro
        public string AlteraRegistroPecItemRelacao(PecItemRelacaoModel registro, PecItemRelacaoBaseModel identificadorRegistro) {
			// The key columns may themselves change, so the WHERE clause matches the old key
			// through the Original parameters of the combined update model.
			var sql = $@"UPDATE PEC_ITEM_RELACAO SET EMPRESA = :Empresa,
					ITEM_PUBLICO = :ItemPublico,
					ITEM_ESTOQUE = :ItemEstoque WHERE EMPRESA = :OriginalEmpresa
					AND ITEM_PUBLICO = :OriginalItemPublico";

			if (DbContext.Execute(sql, new PecItemRelacaoUpdateModel(registro, identificadorRegistro)) > 0)
				return "Registro atualizado com sucesso";

			return "Nenhum registro foi atualizado";
		}

		//Metodos auxiliares
		public bool ExistePecItemRelacao(int empresa, int itemPublico, IDbTransaction transaction = null)
		{
			const string sql = @"SELECT EMPRESA FROM PEC_ITEM_RELACAO WHERE EMPRESA = :empresa AND ITEM_PUBLICO = :itemPublico";

			// When no row matches, the int? result is null, and null > 0 is false, so a missing
			// relation yields false; a matched row counts only if its EMPRESA is positive.
			var existe = DbContext.ExecuteScalar<int?>(sql, new { empresa, itemPublico}, transaction: transaction);
            return existe > 0;
		}
        public string AlteraItemEstoquePecItemRelacao(AlteraItemPublicoPecItemRelacao identificadorRegistro, int itemEstoque, IDbTransaction transaction = null)
        {
            // Filters on the old stock item, not the public item, so every relation of the company
            // pointing at that stock item is repointed, e.g. all rows with stock 25 move to 30.
            var sql = $@"update PEC_ITEM_RELACAO 
                              set ITEM_ESTOQUE = :itemEstoque
                            where EMPRESA = :EmpresaOriginal
                             and ITEM_ESTOQUE = :ItemEstoqueOriginal";

            if (DbContext.Execute(sql, new { itemEstoque, EmpresaOriginal = identificadorRegistro.Empresa, ItemEstoqueOriginal = identificadorRegistro.ItemEstoque }, transaction: transaction) > 0)
                return "Registro atualizado com sucesso";

            return "Nenhum registro foi atualizado";
        }

        public int ItemSubstituido(int empresa, int itemPublico)
        {
            var itemEstoque = 0;
            var sql = $@"SELECT EMPRESA Empresa, ITEM_PUBLICO ItemPublico, ITEM_ESTOQUE ItemEstoque 
                     FROM PEC_ITEM_RELACAO 
                    WHERE EMPRESA = :empresa
                      AND ITEM_PUBLICO = :itemPublico ";

            var registro = DbContext.Obter<PecItemRelacaoModel>(sql, new { empresa, itemPublico });

            // Example: public 10 stored with stock 10 returns 0, public 10 with stock 25 returns
            // 25, and no row returns 0.
            if (registro != null && registro.ItemPublico != registro.ItemEstoque)
            {
                itemEstoque = registro.ItemEstoque;
            }

            return itemEstoque;
        }
    }
}
