/*
 * Lists invoices eligible for return and issues return invoices from them. The query builder adds
 * filters to a base SQL statement, and it also rewrites the request's date range before the same
 * request object binds the parameters. Each invoice found gets its items from the open return
 * balance. Generation validates the items, then routes by invoice type: type 'E' goes straight to
 * the purchase module, and any other type is first checked against the balance and then sent to
 * the sales module.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Pecas.Modulos;
using MelveLin.Application.BeltaroPromo.Motor;

namespace MelveLin.Application.Faturamento.Devolucao
{
    public class DevolucaoNFModulo : BaseModulo
    {
        /// <summary>
        /// Used only for BuscaSaldoDevolucao, which returns a query that this class then executes
        /// itself.
        /// </summary>
        private readonly AtendimentoBalcaoModulo atendimentoBalcaoModulo = new(new BeltaroPromoMotorAlteraOpcaoModulo(), new BeltaroPromoMotorModulo(), null);
        private readonly DevolucaoNFCompraModulo devolucaoNFCompraModulo = new();
        private readonly DevolucaoNFVendaModulo vendaNFVendaModulo = new();

        public List<DevolucaoDadosNFModel> ConsultaNotasFiscais(DevolucaoNFModel request)
        {
            var notas = DbContext.ObterLista<DevolucaoDadosNFModel>(SqlConsultaNotaFiscal(request), request);
            // Each invoice costs one more balance query, so N invoices mean N+1 database round
            // trips.
            notas.ForEach(x => x.Itens = ObterSaldosDevolucao(x));
            return notas;
        }

        /// <summary>
        /// Builds one item per balance row, not per original invoice line. QuantidadeDevolucao
        /// starts at the full open balance, so by default the whole remainder is offered for
        /// return.
        /// </summary>
        private List<DevolucaoDadosItensNFModel> ObterSaldosDevolucao(DevolucaoDadosNFModel model)
        {
            List<DevolucaoDadosItensNFModel> itens = new List<DevolucaoDadosItensNFModel>();
            var consulta = atendimentoBalcaoModulo.BuscaSaldoDevolucao(model.Empresa, model.Revenda, model.Cliente, model.NumeroNotaFiscal, model.SerieNotaFiscal, model.TipoTransacao, model.Contador, "T");
            var saldos = DbContext.ObterLista<SaldoDevolucaoModel>(consulta);

            foreach (var item in saldos)
            {
                itens.Add(new DevolucaoDadosItensNFModel
                {
                    Ordem = item.Ordem,
                    ItemEstoque = item.ItemEstoque,
                    ItemEstoquePub = item.ItemEstoquePub,
                    DesItemEstoque = item.DescricaoItemEstoque,
                    Quantidade = item.Quantidade,
                    ValTotalRealItem = item.ValorTotalRealItem,
                    QuantidadeDevolucao = item.Quantidade
                });
            }

            return itens;
        }

        public string GerarNotaFiscalDevolucao(GeraDevolucaoDadosNFModel request)
        {
            Validacoes(request);

            // Type 'E' invoices are not checked against the open balance here; only the empty-item
            // check applies to them.
            if (request.TipoNotaFiscal.Equals('E'))
                return devolucaoNFCompraModulo.GerarNotaFiscalDevolucao(request);

            ValidaPossuiSaldoParaDevolucao(request);
            return vendaNFVendaModulo.GerarNotaFiscalDevolucao(request);
        }

        private void Validacoes(GeraDevolucaoDadosNFModel request)
        {
            // Fails when there are no items or when every item has a zero or negative return
            // quantity. Lines with zero quantity are otherwise accepted and passed through.
            if (!request.Itens.IsAny() || !request.Itens.Where(x => x.QuantidadeDevolucao > 0).IsAny())
                throw new BeltaroParametrosRequestInvalidos("Nenhum item informado para devolução.");
        }

        private void ValidaPossuiSaldoParaDevolucao(GeraDevolucaoDadosNFModel request) 
        {
            // Looks up the balance again at generation time instead of trusting the quantities the
            // client sent back.
            var saldos = ObterSaldosDevolucao(request);

            if (!saldos.IsAny())
                throw new BeltaroParametrosRequestInvalidos("Nota Fiscal não possui saldo para devolução.");

            foreach (var item in request.Itens)
            {
                // An item passes when the open balance rows for the same stock item cover the
                // quantity requested across all request lines for that item.
                var saldosItem = saldos.Where(x => x.ItemEstoque == item.ItemEstoque).ToList();
                // Worked example: balance rows for item X are 3 and 2, so the total is 5. Request
                // lines for X are 4 and 2, so the total is 6. Since 5 < 6 this throws, and the
                // message quotes the first line's own quantity of 4, not the total of 6. The check
                // repeats for every line of the same item.
                var quantidadeSolicitada = request.Itens.Where(x => x.ItemEstoque == item.ItemEstoque).Sum(x => x.QuantidadeDevolucao);

                if (!saldosItem.IsAny() || saldosItem.Sum(x => x.Quantidade) < quantidadeSolicitada)
                    throw new BeltaroParametrosRequestInvalidos($"Quantidade de devolução informada [{item.QuantidadeDevolucao}] do item [{item.ItemEstoquePub}] não possui saldo suficiente na Nota fiscal.");
            }
        }

        private string SqlConsultaNotaFiscal(DevolucaoNFModel request)
        {
            var sql = @"select FMC.EMPRESA,
                               FMC.REVENDA,
                               FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                               FMC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                               FMC.TIPO_TRANSACAO TipoTransacao,
                               FTT.DES_TIPO_TRANSACAO DesTipoTransacao,
                               FMC.CONTADOR,
                               FMC.COD_MODELO_NF_USOFISCAL CodigoModeloNFUsoFiscal, 
                               FMC.NFE_CHAVE_ACESSO NfeChaveAcesso, 
                               FMC.CLIENTE,
                               FC.NOME NomeCliente,
                               FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
                               FMC.TOT_NOTA_FISCAL TotNotaFiscal,
                               FTT.TIPO TipoNotaFiscal,
                               FMC.FATOPERACAO
                          from FAT_MOVIMENTO_CAPA FMC
                         inner join FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                         inner join FAT_CLIENTE FC ON (FC.CLIENTE = FMC.CLIENTE)
                         where FMC.STATUS = 'F'
                           and FMC.EMPRESA = :Empresa
                           and FMC.REVENDA = :Revenda
                           and FMC.DTA_ENTRADA_SAIDA BETWEEN :DataInicial and :DataFinal ";

            // Widens the dates to the full first and last day. This mutates the caller's request,
            // and that same object supplies the bind values for :DataInicial and :DataFinal.
            request.DataInicial = request.DataInicial.PrimeiraHora();
            request.DataFinal = request.DataFinal.UltimaHora();

            // A null type or 'A' means no type filter. The aliased column TipoNotaFiscal is what
            // routes generation to purchase or sale.
            if (!request.TipoNotaFiscal.GetValueOrDefault('A').Equals('A'))
                sql += " and FTT.TIPO = :TipoNotaFiscal ";
            if (request.Cliente > 0)
                sql += " and FMC.CLIENTE = :Cliente ";
            if (request.NumeroNotaFiscal > 0)
                sql += " and FMC.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal ";
            if (!string.IsNullOrWhiteSpace(request.TipoTransacao) && request.TipoTransacao != "TODOS")
                sql += " and FMC.TIPO_TRANSACAO = :TipoTransacao ";

            return sql;
        }
    }
}
