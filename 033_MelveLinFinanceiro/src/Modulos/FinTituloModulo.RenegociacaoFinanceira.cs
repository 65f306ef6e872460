/*
 * Turns a set of open receivable titles into a new receivable split into parcels. The request is
 * checked first, and custom parcels must match the titles' balances and run in date order. Then,
 * inside one transaction, each old title gets a payment and a status change, and new parcels are
 * inserted under a single new title number. Accounting postings and the renegotiation record are
 * written after that commit. If any of those later steps throws, a second transaction removes the
 * payments, the new titles and the status changes, and then the original exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Financeiro.Modulos
{
    public partial class FinTituloModulo : BaseModulo
    {
        public long RenegociacaoFinanceira(FinRenegociacaoFinanceiraRequest Payload){
            // Store data is loaded only to pick the store used for accounting integration. That
            // store is the fallback target for cross references and payment records.
            GerRevendaModel dadosRevenda = Geral.Modulos.GerRevendaModulo.BuscaDadosRevenda(Payload.Empresa, Payload.Revenda);
            ContabilidadeModulo contabilidadeModulo = new ContabilidadeModulo();
            // When the store has no integration store configured, the request's own store is used.
            int revendaCupom = dadosRevenda.RevendaIntegracaoContabil ?? Payload.Revenda;
            // Today's date with no time part is used for payment, accounting and issue dates of
            // everything created here.
            DateTime dtContabil = DateTime.Now.Date;
            // An empty list is rejected with status 412. This also guarantees that
            // listaPagamentos[0] exists further down.
            if (Payload.TitulosRenegociados.Count <= 0){
                throw new BeltaroException("Não há titulos a serem renegociados.", null, 412);
            }
            // Caller-supplied parcel values are validated only when present. With none, parcels
            // and due dates are computed later.
            if(Payload.NovosValoresRenegociacao.Count > 0) {
                if(Payload.NovosValoresRenegociacao.Count != Payload.DadosRenegociacao.Parcelas){
                    throw new BeltaroException("Quantidade de parcelas informadas não confere com o número de parcelas da renegociação.", null, 412);
                }
                // The checks below gather date problems into one message and compare totals, so a
                // single error can report both problems.
                decimal somaTitulos = 0;
                DateTime? dataVencimento = null;
                decimal somaParcelas = 0;
                string mensagemVencto = null;

                Payload.TitulosRenegociados
                    .ForEach((titulo) => {
                        somaTitulos += titulo.SaldoTitulo ?? 0;
                     });

                Payload.NovosValoresRenegociacao
                    .ForEach((NovosValores) => {
                        // The first parcel is compared against its own emission date. Each later
                        // parcel is compared against the previous parcel's due date.
                        if(dataVencimento == null) { dataVencimento = NovosValores.DataEmissao; }
                        somaParcelas += NovosValores.ValorTitulo;

                        // For example, with emission on the 10th, a first due date of the 5th is
                        // flagged. A second parcel due the 3rd is also flagged, because the 3rd is
                        // before the 5th.
                        if(NovosValores.DataVencimento < dataVencimento){
                            // Concatenating onto a null string starts from empty, so
                            // mensagemVencto stays null only when no date was flagged.
                            mensagemVencto += " data de vencimento " + NovosValores.DataVencimento.ToString("dd-MM-yyyy") + ",";
                        }

                        dataVencimento = NovosValores.DataVencimento;
                    });

                decimal acrescimo = Payload.DadosRenegociacao.Acrescimo ?? 0;
                decimal desconto = Payload.DadosRenegociacao.Desconto ?? 0;

                // The discount is added back and the surcharge removed, so parcels must equal the
                // balance minus discount plus surcharge. For example, balances of 1000 with a
                // discount of 100 need parcels summing to 900, since 900 + 100 - 0 = 1000.
                somaParcelas = somaParcelas + desconto - acrescimo;

                // Both failures together produce the combined message. Otherwise, the total
                // mismatch and the date problem each get their own message.
                if(somaParcelas != somaTitulos && mensagemVencto != null){
                    throw new BeltaroException("Valor das Parcelas não fecha com valor Renegociado. E verifique" + mensagemVencto + " menor que Data de Emissao ou Data de Vencimento da parcela anterior", null, 412);
                }else if(somaParcelas != somaTitulos){
                    throw new BeltaroException("Valor das Parcelas não fecha com valor Renegociado.", null, 412);
                }else if(mensagemVencto != null){
                    throw new BeltaroException("Verifique" + mensagemVencto + " menor que Data de Emissao ou menor que Data de Vencimento da parcela anterior", null, 412);
                }
            }
            GeraOperacao(Payload.Empresa, Payload.Usuario, Payload.Revenda);
            int operacao = GeraOperacao(Payload.Empresa, Payload.Usuario, Payload.Revenda);
            FinTituloPagamentoModulo resource = new FinTituloPagamentoModulo(DbContext);
            FinDevolucaoModulo devolucaoResource = new FinDevolucaoModulo(DbContext);
            long tituloRenegociacao = -1;
            // Payments, status changes and new titles must all succeed or fail together. Any
            // exception in this block rolls them all back.
            var trans = DbContext.BeginTrasaction();
            List<FinTituloPagamentoModel> pagamentosRealizados = new();

            List<FinTituloModel> titulosGerados = new();
            List<FinTituloPagamentoModel> listaPagamentos = new();

            try{
                decimal valorTitulos = 0;
                // The amount still owed is each title's value minus what was already paid and
                // minus returns. Returns are read inside the transaction.
                foreach(FinTituloRenegociadoModel tituloRenegociado in Payload.TitulosRenegociados)
                {
                    decimal valorDevolucao = devolucaoResource.ObterValDevolucaoTitulos(new FinDevolucaoBaseModel()
                    {
                        Empresa = tituloRenegociado.Empresa,
                        Revenda = tituloRenegociado.Revenda,
                        Titulo = tituloRenegociado.Titulo,
                        Cliente = tituloRenegociado.Cliente,
                        Tipo = tituloRenegociado.Tipo,
                        Duplicata = tituloRenegociado.Duplicata
                    }, trans);
                    valorTitulos += tituloRenegociado.ValorTitulo - (tituloRenegociado.ValorPagamento ?? 0) - valorDevolucao;
                }
                string histFin = "";

                foreach(FinTituloRenegociadoModel tituloPagamento in Payload.TitulosRenegociados)
                {
                    // The next payment number is taken per title inside the transaction.
                    int nroPagamento = resource.BuscaProximoNumeroPagamento(tituloPagamento, trans);
                    //Busca referencia Cruzada
                    var referenciaCruzada = new ContabilidadeModulo().BuscaCruzada(tituloPagamento.Empresa, revendaCupom, tituloPagamento.Caixa,
                        null, tituloPagamento.Origem, "CR", "PG", "P", "", Payload.Usuario);
                    // A cross reference of -1 signals failure. The lookup's own message is used
                    // when it provides one.
                    long refCruzada = referenciaCruzada.refCruzada;

                    if(refCruzada.Equals(-1))
                    {
                        throw new Exception(!string.IsNullOrEmpty(referenciaCruzada.vMensagemErro) ? referenciaCruzada.vMensagemErro : "Erro ao buscar referência cruzada");
                    }
                    decimal valorDevolucao = devolucaoResource.ObterValDevolucaoTitulos(new FinDevolucaoBaseModel()
                    {
                        Empresa = tituloPagamento.Empresa,
                        Revenda = tituloPagamento.Revenda,
                        Titulo = tituloPagamento.Titulo,
                        Cliente = tituloPagamento.Cliente,
                        Tipo = tituloPagamento.Tipo,
                        Duplicata = tituloPagamento.Duplicata
                    }, trans);
                    // Each title is settled for exactly its open amount, computed the same way as
                    // valorTitulos above.
                    decimal valPgto = tituloPagamento.ValorTitulo - (tituloPagamento.ValorPagamento ?? 0) - valorDevolucao;
                    listaPagamentos.Add(new FinTituloPagamentoModel()
                    {
                        Empresa = tituloPagamento.Empresa,
                        Revenda = tituloPagamento.Revenda,
                        Titulo = tituloPagamento.Titulo,
                        Duplicata = tituloPagamento.Duplicata,
                        Cliente = tituloPagamento.Cliente,
                        Tipo = tituloPagamento.Tipo,
                        TipoCobranca = "P",
                        Departamento = tituloPagamento.Departamento,
                        NroPagamento = nroPagamento,
                        DataPagamento = dtContabil,
                        DataContabil = dtContabil,
                        ValPagamento = valPgto,
                        ValDesconto = DecimalExtensions.Arredonda((Payload.DadosRenegociacao.Desconto ?? 0) / Payload.TitulosRenegociados.Count, 2),
                        ValAcrescimo = DecimalExtensions.Arredonda((Payload.DadosRenegociacao.Acrescimo ?? 0) / Payload.TitulosRenegociados.Count, 2),
                        RevendaPagamento = Payload.Revenda,
                        RefCruzada = referenciaCruzada.refCruzada,
                        RevendaIntegracao = revendaCupom,
                        Usuario = Payload.Usuario,
                        Grupo = tituloPagamento.Grupo,
                        Transacao = tituloPagamento.Transacao,
                        Caixa = tituloPagamento.Caixa,
                        Operacao = operacao
                    });
                }

                // Rounding can leave a remainder, which is pushed onto the first payment so the
                // shares add up exactly to the requested totals. For example, if a discount of 100
                // over three titles gives 33.33 each, the sum is 99.99, and the first payment
                // becomes 33.34.
                decimal somaAcrescimo = listaPagamentos.Sum(x => x.ValAcrescimo);
                decimal diferencaAcrescimo = (Payload.DadosRenegociacao.Acrescimo ?? 0) - somaAcrescimo;
                listaPagamentos[0].ValAcrescimo += diferencaAcrescimo;

                decimal somaDesconto = listaPagamentos.Sum(x => x.ValDesconto);
                decimal diferencaDesconto = (Payload.DadosRenegociacao.Desconto ?? 0) - somaDesconto;
                listaPagamentos[0].ValDesconto += diferencaDesconto;

                // Payments are inserted in list order, and each paid title is marked "PT".
                // pagamentosRealizados keeps the inserted ones for the history links.
                foreach(FinTituloPagamentoModel p in listaPagamentos)
                {
                    resource.InserePagamento(p, trans);
                    pagamentosRealizados.Add(p);
                    AtualizaStatusTitulo(p, "PT", trans);
                    // Builds a note listing the settled titles, such as "…títulos: 123-01,
                    // 124-02", which goes on every new parcel.
                    if(string.IsNullOrEmpty(histFin))
                    {
                        histFin = $"Título gerado no processo de renegociação, referente aos títulos: {p.Titulo}-{p.Duplicata}";
                    }
                    else
                    {
                        histFin += $", {p.Titulo}-{p.Duplicata}";
                    }
                }

                // The new title's total is the open amount minus the discount plus the surcharge.
                // It must be positive.
                valorTitulos -= (Payload.DadosRenegociacao.Desconto ?? 0);
                valorTitulos += (Payload.DadosRenegociacao.Acrescimo ?? 0);
                if(valorTitulos <= 0 )
                {
                    throw new BeltaroException("Valor do novo titulo menor ou igual a zero. Verifique o desconto aplicado.", null, 412);
                }
                decimal[] parcelas = new decimal[Payload.DadosRenegociacao.Parcelas];
                DateTime[] vencimentos = new DateTime[Payload.DadosRenegociacao.Parcelas];

                // Custom values were already checked to number exactly Parcelas, so the array
                // indexes stay in range.
                if(Payload.NovosValoresRenegociacao.Count > 0){
                    int qtdParc = 0;
                    Payload.NovosValoresRenegociacao
                        .ForEach((NovosValores) => {
                            parcelas[qtdParc] = NovosValores.ValorTitulo;
                            // The time part of each due date is dropped, keeping only year, month
                            // and day at local midnight.
                            vencimentos[qtdParc] = new DateTime(NovosValores.DataVencimento.Year, NovosValores.DataVencimento.Month, NovosValores.DataVencimento.Day, 0, 0, 0, DateTimeKind.Local);
                            qtdParc++;
                        });
                }else{
                    // Without custom values, the total is split into Parcelas amounts, and due
                    // dates are built from NumeroDias.
                    parcelas = CriaParcelas(valorTitulos, Payload.DadosRenegociacao.Parcelas);
                    vencimentos = CriaVencimentos(Payload.DadosRenegociacao.Parcelas, Payload.DadosRenegociacao.NumeroDias);
                }

                // One title number is shared by all new parcels. They differ only by duplicate
                // number.
                tituloRenegociacao = GeraProximoTitulo(Payload.Empresa, Payload.Revenda, Payload.DadosRenegociacao.ClientePagamento, "CR", trans);

                // Each parcel gets its own cross reference using the renegotiation's cashier, bank
                // and origin.
                for(int i = 0; i < Payload.DadosRenegociacao.Parcelas; i++)
                {
                    //Busca referencia Cruzada
                    var referenciaCruzada = new ContabilidadeModulo().BuscaCruzada(Payload.Empresa, revendaCupom, Payload.DadosRenegociacao.Caixa,
                        Payload.DadosRenegociacao.Banco, Payload.DadosRenegociacao.OrigemTitulo, "CR", "PG", "P", "", Payload.Usuario);

                    long refCruzada = referenciaCruzada.refCruzada;

                    if(refCruzada.Equals(-1))
                    {
                        throw new Exception(!string.IsNullOrEmpty(referenciaCruzada.vMensagemErro) ? referenciaCruzada.vMensagemErro : "Erro ao buscar referência cruzada");
                    }
                    FinTituloModel novoTitulo = new FinTituloModel()
                    {
                        Empresa = Payload.Empresa,
                        Revenda = Payload.Revenda,
                        Cliente = Payload.DadosRenegociacao.ClientePagamento,
                        Tipo = "CR",
                        Titulo = tituloRenegociacao,
                        Duplicata = (i + 1).ToString().PadLeft(2, '0'),
                        TipoCobranca = "S",
                        Autorizacao = "S",
                        Banco = Payload.DadosRenegociacao.Banco,
                        Caixa = Payload.DadosRenegociacao.Caixa,
                        PagarReceber = "R",
                        DataContabil =  dtContabil.Date,
                        DataVencimento = vencimentos[i],
                        DataEmissao = dtContabil.Date,
                        Historico = string.IsNullOrEmpty(Payload.DadosRenegociacao.Historico) ? histFin : Payload.DadosRenegociacao.Historico + "\r\n" + histFin,
                        Operacao = operacao,
                        Origem = Payload.DadosRenegociacao.OrigemTitulo,
                        Status = "EM",
                        Usuario = Payload.Usuario,
                        ValorTitulo = parcelas[i],
                        Departamento = Payload.DadosRenegociacao.Departamento,
                        RefCruzada = referenciaCruzada.refCruzada,
                        RevendaRefCruzada =  referenciaCruzada.revendaIntegracao
                    };
                    titulosGerados.Add(novoTitulo);
                    InsereNovoTitulo(novoTitulo, trans);
                }

                // Every payment is linked to the first generated parcel as the document that paid
                // it.
                foreach(FinTituloPagamentoModel tituloPagamento in pagamentosRealizados)
                {
                    resource.AtualizaHistoricoPagamento(new FinTituloPagamentoHistoricoModel()
                    {
                        Empresa = tituloPagamento.Empresa,
                        Revenda = tituloPagamento.Revenda,
                        Titulo = tituloPagamento.Titulo,
                        Duplicata = tituloPagamento.Duplicata,
                        Cliente = tituloPagamento.Cliente,
                        Tipo = tituloPagamento.Tipo,
                        NroPagamento = tituloPagamento.NroPagamento,
                        EmpresaPgto = titulosGerados[0].Empresa,
                        RevendaPgto = titulosGerados[0].Revenda,
                        TituloPgto = titulosGerados[0].Titulo,
                        DuplicataPgto = titulosGerados[0].Duplicata,
                        ClientePgto = titulosGerados[0].Cliente,
                        TipoPgto = titulosGerados[0].Tipo
                    }, trans);
                }

                // From here on the database changes are committed. Any later failure needs the
                // explicit undo in the catch below.
                DbContext.CommitTransaction(trans);
            }catch(Exception){
                DbContext.RollbackTransaction(trans);
                throw;
            }

            try
            {
                // Posts accounting for the payments of this operation. A nonzero status is turned
                // into an exception so the undo path runs.
                var res = contabilidadeModulo.LancaContabilidade(Payload.Empresa, Payload.Revenda, Payload.Usuario, operacao, listaPagamentos[0].Operacao ?? -1, "P", "null", 0, string.Empty, 0, string.Empty, 0, null);
                if(res.status != 0)
                {
                    throw new Exception(!string.IsNullOrEmpty(res.mensagem) ? res.mensagem : "Erro ao realizar integração contabil");
                }
                // Each new parcel is posted separately by title and duplicate number. A failure on
                // any one of them triggers the undo of everything.
                foreach(FinTituloModel titulo in titulosGerados)
                {
                    var resNovoTitulo = contabilidadeModulo.LancaContabilidade(Payload.Empresa, Payload.Revenda, Payload.Usuario, operacao, titulo.Operacao ?? -1,
                        "L", "null", 0, titulo.Duplicata, 0, titulo.Titulo.ToString(), 0, null);
                    if(resNovoTitulo.status != 0)
                    {
                        throw new Exception(!string.IsNullOrEmpty(resNovoTitulo.mensagem) ? resNovoTitulo.mensagem : "Erro ao realizar integração contabil");
                    }
                }
                // Records the renegotiation under the operation number and the new title number,
                // dated today.
                new FinTituloRenegociadoModulo(DbContext).RegistraRenegociacao(Payload.Empresa, Payload.Revenda, operacao, tituloRenegociacao,
                Payload.DadosRenegociacao.ClientePagamento, dtContabil, Payload.Usuario);

                contabilidadeModulo.LancaContabilidade(Payload.Empresa, Payload.Revenda, -1, -1, -1, "L", "null", 0, null, 0, null, 0, null);
            }catch(Exception){
                // A new transaction is needed because the first one is already committed. The undo
                // removes payments by operation number, deletes the new parcels and restores the
                // old titles' status.
                trans = DbContext.BeginTrasaction();
                try
                {
                    resource.DesfazPagamentoTitulo(Payload.Empresa, Payload.Revenda, operacao, trans);
                    foreach(FinTituloModel titulo in titulosGerados)
                    {
                        ExcluiRegistroFinTitulo(titulo, trans);
                    }
                    ReverteStatusTitulosRenegociados(Payload.TitulosRenegociados, trans);
                    DbContext.CommitTransaction(trans);
                }catch(Exception exDesfazPagamentos){
                    DbContext.RollbackTransaction(trans);
                    throw new BeltaroException("Não foi possível desfazer a renegociação financeira - ", exDesfazPagamentos.Message, null, 412);
                }
                // After a successful undo, the original accounting or registration error reaches
                // the caller unchanged.
                throw;
            }
            // The caller receives the new title number shared by all generated parcels.
            return tituloRenegociacao;
        }
    }
}
