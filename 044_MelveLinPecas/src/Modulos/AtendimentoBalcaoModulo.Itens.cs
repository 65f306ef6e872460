using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Changes of one item of the counter service made from the general tab (IPI, reconditioned item) and the ETKA
    /// flag of the service.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// Writes the IPI rate and value given for the item and brings the totals up to date.
        /// </summary>
        public void AlterarIpi(AlterarIpiModel atendimento)
        {
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, false);
            VerificaItemDoAtendimento(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, atendimento.ItemEstoque, atendimento.ContadorItem);

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET ALIQUOTA_IPI = :AliquotaIpi,
                                        VAL_IPI = :ValIpi
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ATENDE_BALCAO = :Contato
                                    AND ITEM_ESTOQUE = :ItemEstoque
                                    AND ORDEM = :ContadorItem";

            DbContext.Execute(sql, new { atendimento.AliquotaIpi, atendimento.ValIpi, atendimento.Empresa, atendimento.Revenda, atendimento.Contato, atendimento.ItemEstoque, atendimento.ContadorItem });
            Totaliza(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);
        }

        /// <summary>
        /// Marks whether the item is a reconditioned one (PEC_PECA_BALCAO.ITEM_RECON).
        /// </summary>
        public void AlterarItemRecon(AlterarItemReconModel atendimento)
        {
            VerificaItemDoAtendimento(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, atendimento.ItemEstoque, atendimento.ContadorItem);

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET ITEM_RECON = :itemRecon
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ATENDE_BALCAO = :Contato
                                    AND ITEM_ESTOQUE = :ItemEstoque
                                    AND ORDEM = :ContadorItem";

            DbContext.Execute(sql, new { itemRecon = atendimento.ItemRecon.ToString(), atendimento.Empresa, atendimento.Revenda, atendimento.Contato, atendimento.ItemEstoque, atendimento.ContadorItem });
        }

        /// <summary>
        /// Marks the service as sent to ETKA (OFI_ATENDIMENTO.ENVIADO_ETKA).
        /// </summary>
        public void AtualizaEtka(int empresa, int revenda, long contato)
        {
            const string sql = @"UPDATE OFI_ATENDIMENTO
                                    SET ENVIADO_ETKA = 'S'
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND CONTATO = :contato";

            DbContext.Execute(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Refuses (412) an item (stock item and line) that is not in the service.
        /// </summary>
        private PecPecaBalcaoModel VerificaItemDoAtendimento(int empresa, int revenda, long contato, int itemEstoque, int? ordem)
        {
            PecPecaBalcaoModel item = GetPecaSelecionada(empresa, revenda, contato, itemEstoque, ordem);
            if (item == null)
            {
                throw new BeltaroException($"Item [{itemEstoque}] não encontrado no atendimento [{contato}].", "", null, CodigoStatusWarning);
            }
            return item;
        }
    }
}
