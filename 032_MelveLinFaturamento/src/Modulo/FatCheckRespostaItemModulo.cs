/*
 * Writes and deletes the answer rows of FAT_CHECK_RESPOSTA_ITEM through the shared DbContext. Rows
 * are inserted one at a time from a model and removed all together by their RESPOSTA number.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Data;
using System.Data.Common;

namespace MelveLin.Faturamento.Modulo
{
    public class FatCheckRespostaItemModulo : BaseModulo
    {
        /// <summary>
        /// A null dbContext is passed unchanged to BaseModulo.
        /// </summary>
        public FatCheckRespostaItemModulo(IMelveLinDbContext dbContext = null) : base(dbContext) { }

        public void CriaRegistroFatCheckRespostaItem(FatCheckRespostaItemModel registro)
        {
            string SQL = @"INSERT INTO FAT_CHECK_RESPOSTA_ITEM (
					RESPOSTA,
					EMPRESA,
					QUESTAO,
					ESCOLHA,
					DES_RESPOSTA)
					VALUES (
					:Resposta,
					:Empresa,
					:Questao,
					:Escolha,
					:DesResposta)";

            // Each named parameter binds to the matching property of registro, so :DesResposta
            // reads registro.DesResposta.
            DbContext.Execute(SQL, registro);
        }

        public void ExcluiRespostaItem(long resposta, System.Data.IDbTransaction transaction = null)
        {

            // Removes every item row that carries this RESPOSTA number, whether or not any exist.
            var SQL = @"DELETE FROM FAT_CHECK_RESPOSTA_ITEM WHERE RESPOSTA = :resposta ";

            DbContext.Execute(SQL, new { resposta }, transaction);
        }
    }
}
