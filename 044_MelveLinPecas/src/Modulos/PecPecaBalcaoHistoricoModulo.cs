/*
 * Copies the counter part lines of one contact from PEC_PECA_BALCAO into
 * PEC_PECA_BALCAO_HISTORICO, and deletes that contact's history rows. Both methods use the same
 * empresa, revenda and contato key through the inherited DbContext.
 */
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class PecPecaBalcaoHistoricoModulo : BaseModulo
    {
        public void Deletar(int empresa, int revenda, long contato)
        {
            var sql = $@"DELETE FROM PEC_PECA_BALCAO_HISTORICO WHERE EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";
            DbContext.Execute(sql, new { empresa, revenda, contato });
        }
        public void Inserir(int empresa, int revenda, long contato)
        {
            // The source column ATENDE_BALCAO fills the history column CONTATO. Calling Deletar
            // with the same keys first clears the earlier copies, so running the copy again does
            // not stack duplicates.
            var sql = $@"INSERT INTO PEC_PECA_BALCAO_HISTORICO (EMPRESA, REVENDA, CONTATO, ITEM_ESTOQUE, ORDEM, NRO_ROMANEIO, DTA_EXPEDICAO, DTA_EXPEDICAO_FIM, USUARIO)
                         SELECT PPB.EMPRESA, PPB.REVENDA, PPB.ATENDE_BALCAO, PPB.ITEM_ESTOQUE, PPB.ORDEM, PPB.NRO_ROMANEIO, PPB.DTA_EXPEDICAO, PPB.DTA_EXPEDICAO_FIM, PPB.USUARIO
                         FROM PEC_PECA_BALCAO PPB WHERE EMPRESA = :empresa AND REVENDA = :revenda AND ATENDE_BALCAO = :contato";
            DbContext.Execute(sql, new { empresa, revenda, contato });
        }
    }
}
