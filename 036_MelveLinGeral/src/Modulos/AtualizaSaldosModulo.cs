using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Refreshes the available quantity kept on the part lines of the counter attendances still open
    /// (PEC_PECA_BALCAO.QTDE_DISPONIVEL, written when the line was made): during the day the stock
    /// of the item moves (PEC_ITEM_REVENDA), so the nightly job (AtualizaQuantidadeDisponivelService)
    /// sets each line again to what the item has available for a counter sale now.
    /// </summary>
    public class AtualizaSaldosModulo : BaseModulo
    {
        public AtualizaSaldosModulo() : this(null)
        { }

        public AtualizaSaldosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        /// <summary>
        /// Refreshes the lines of every branch (GER_REVENDA). A branch that fails does not stop the
        /// others; the failures are thrown together at the end.
        /// </summary>
        public void AtualizaQuantidadeDisponivelTodasRevendas()
        {
            var revendas = new GerRevendaModulo(DbContext).ObterCodigoTodasRevendas();
            var erros = new List<Exception>();

            foreach (var revenda in revendas)
            {
                try
                {
                    AtualizaQuantidadeDisponivel(revenda.Empresa, revenda.Revenda);
                }
                catch (Exception ex)
                {
                    erros.Add(new Exception($"Revenda {revenda.Empresa}.{revenda.Revenda}: {ex.Message}", ex));
                }
            }

            if (erros.Count > 0)
                throw new AggregateException("Falha ao atualizar a quantidade disponível dos itens.", erros);
        }

        /// <summary>
        /// Refreshes the part lines of the branch's counter attendances that are not finished
        /// (CAC_CONTATO.SITUACAO other than 'F'). The available quantity of each item is the one a
        /// counter sale may take (MovimentaItem with the field DISPONIVEL, option BALCAO, quantity 0
        /// only reads it). Returns how many lines were updated.
        /// </summary>
        public int AtualizaQuantidadeDisponivel(int empresa, int revenda)
        {
            const string sqlItens = @"SELECT PPB.ATENDE_BALCAO Contato,
                                             PPB.ITEM_ESTOQUE ItemEstoque,
                                             PPB.ORDEM Ordem
                                        FROM PEC_PECA_BALCAO PPB
                                        JOIN CAC_CONTATO CC ON (CC.EMPRESA = PPB.EMPRESA
                                                            AND CC.REVENDA = PPB.REVENDA
                                                            AND CC.CONTATO = PPB.ATENDE_BALCAO)
                                       WHERE PPB.EMPRESA = :empresa
                                         AND PPB.REVENDA = :revenda
                                         AND CC.SITUACAO <> 'F'
                                       ORDER BY PPB.ITEM_ESTOQUE";

            const string sqlAtualiza = @"UPDATE PEC_PECA_BALCAO SET QTDE_DISPONIVEL = :qtdDisponivel
                                          WHERE EMPRESA = :empresa
                                            AND REVENDA = :revenda
                                            AND ATENDE_BALCAO = :contato
                                            AND ITEM_ESTOQUE = :itemEstoque
                                            AND ORDEM = :ordem";

            var itens = DbContext.ObterLista<LinhaBalcao>(sqlItens, new { empresa, revenda });
            var movimentaItem = new MovimentaItemModulo(DbContext);
            var disponivelPorItem = new Dictionary<int, double>();
            var atualizadas = 0;

            foreach (var item in itens)
            {
                if (!disponivelPorItem.TryGetValue(item.ItemEstoque, out double qtdDisponivel))
                {
                    qtdDisponivel = movimentaItem.MovimentaItem(empresa, revenda, item.ItemEstoque, "DISPONIVEL", "BALCAO", 0, DateTime.Now);
                    disponivelPorItem[item.ItemEstoque] = qtdDisponivel;
                }

                atualizadas += DbContext.Execute(sqlAtualiza, new
                {
                    qtdDisponivel,
                    empresa,
                    revenda,
                    contato = item.Contato,
                    itemEstoque = item.ItemEstoque,
                    ordem = item.Ordem
                });
            }

            return atualizadas;
        }

        private class LinhaBalcao
        {
            public long Contato { get; set; }
            public int ItemEstoque { get; set; }
            public int Ordem { get; set; }
        }
    }
}
