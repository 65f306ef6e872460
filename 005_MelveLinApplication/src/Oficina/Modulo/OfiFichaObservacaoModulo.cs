/*
 * Reads and edits dated free-text notes attached to a chassis in OFI_FICHA_OBSERVACAO. A note is
 * identified by chassis plus observation date, which the update and delete use as their key, and
 * only its text can be changed.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public class OfiFichaObservacaoModulo : BaseModulo
    {
        public OfiFichaObservacaoModulo() : this(null)
        {
        }

        public OfiFichaObservacaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }


        /// <summary>
        /// There is no ORDER BY, so the notes of the chassis come back in no set order.
        /// </summary>
        public List<OfiFichaObservacao> ObterObservacoes(string chassi, IDbTransaction transaction = null)
        {
            var sql = @"select CHASSI as Chassi,
                                  DTA_OBSERVACAO as DataObservacao,
                                  DES_OBSERVACAO as DescricaoObservacao
                             from OFI_FICHA_OBSERVACAO
                            where CHASSI = :chassi";

            return DbContext.ObterLista<OfiFichaObservacao>(sql, new { chassi }, transaction);
        }

        public void InserirObservacao(OfiFichaObservacao registro, IDbTransaction transaction = null)
        {
            // Placeholders bind by name to the registro properties Chassi, DataObservacao and
            // DescricaoObservacao.
            var sql = @"insert into OFI_FICHA_OBSERVACAO (CHASSI,
                                                             DTA_OBSERVACAO,
                                                             DES_OBSERVACAO
                                                            )
                                                     values (:Chassi,
                                                             :DataObservacao,
                                                             :DescricaoObservacao
                                                            )";

            DbContext.Execute(sql, registro, transaction);

        }

        /// <summary>
        /// Only DES_OBSERVACAO changes, so moving a note to another date takes a delete and a new
        /// insert. The date passed must equal the stored DTA_OBSERVACAO for the row to match.
        /// </summary>
        public void AlterarObservacao(OfiFichaObservacao registro, IDbTransaction transaction = null)
        {
            var sql = @"update OFI_FICHA_OBSERVACAO
                              set DES_OBSERVACAO = :DescricaoObservacao
                            where CHASSI = :Chassi
							  and DTA_OBSERVACAO = :DataObservacao";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Uses the same chassis-and-date key as the update, read from OfiFichaObservacaoExcluir.
        /// </summary>
        public void ExcluirObservacao(OfiFichaObservacaoExcluir registro, IDbTransaction transaction = null)
        {
            var sql = @"delete from OFI_FICHA_OBSERVACAO 
                            where CHASSI = :Chassi
							  and DTA_OBSERVACAO = :DataObservacao";

            DbContext.Execute(sql, registro, transaction);

        }
    }
}
