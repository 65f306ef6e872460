/*
 * Helpers of the credit card import module. They turn each imported card row into payment,
 * discount and surcharge values, keep a running total in config.SomTitulos, and post that total as
 * one bank entry: a "BC" title under a new operation, with history rows and, for a mutuo
 * operation, a cross reference and an accounting entry. The partial class holds the shared state:
 * config.SomTitulos, LstHistorico, Historico_Titulo and Lancamento. Callers add to the total row
 * by row. ValidaInsereLancaBanco flushes it when the revenda changes, and LancaBanco posts what is
 * left.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Application.Financeiro.Modulo
{
    public partial class ImportaCartaoCreditoModulo : BaseModulo
    {
        /// <summary>
        /// Posts the accumulated entry at the boundary between revenda groups, so that each revenda
        /// gets its own bank title when titles are grouped by revenda.
        /// </summary>
        private void ValidaInsereLancaBanco(int opMutuo,
            ProcessarRequest request,
            ProcessarConfiguracao config,
            int empPagamento,
            int revPagamento,
            int vRevendaAnt,
            CartoesCreditoModel item)
        {
            // A vRevendaAnt of zero means no previous group, so nothing is posted before the first
            // row.
            if (vRevendaAnt > 0 && vRevendaAnt != item.Revenda && config.SomTitulos > 0 && config.RevendaTitulo)
            {
                InsereLancamentoBanco(opMutuo, config.SomTitulos, request, config, empPagamento, revPagamento);

                // Resetting the total and the history after posting starts the next revenda group
                // from zero, so the entries already posted are not posted again in the next title.
                config.SomTitulos = 0;
                LstHistorico.Clear();
                Historico_Titulo = string.Empty;
            }
        }

        /// <summary>
        /// Creates an operation record dated today with the time cut off, stamped with the caller's
        /// empresa, revenda and operation number.
        /// </summary>
        private void CreateGerOp(int opMutuo,
            ProcessarRequest request,
            int empPagamento,
            int revPagamento,
            int operacao)
        {
            var gerOperacaoModulo = new GerOperacaoModulo(DbContext);

            // An opMutuo of zero or less stores no mutuo link.
            var gerOperacao = new GerOperacaoModel()
            {
                Empresa = empPagamento,
                Revenda = revPagamento,
                Operacao = operacao,
                DtaOperacao = DateTime.Now.Date,
                DesOperacao = "Operacao Financeira",
                OperacaoMutuo = opMutuo <= 0 ? null : opMutuo,
                Usuario = request.Usuario
            };

            gerOperacaoModulo.CriaRegistroGerOperacao(gerOperacao);
        }

        /// <summary>
        /// Payment starts as the credit or the title value, and discount is the row's discount plus
        /// ValDescAnt. Example with no filters: ValTitulo 100, ValCredito 97, ValDesconto 3,
        /// ValDescAnt 1 gives payment 100 and discount 4. With CreditoComoValPagto set, payment is
        /// 97 instead.
        /// </summary>
        private static void ObterValores(ProcessarRequest request, out decimal dLcValPagto,
            out decimal dLcValDesconto, CartoesCreditoModel item)
        {
            if (request.Filtros.CreditoComoValPagto.GetValueOrDefault(false))
            {
                dLcValPagto = item.ValCredito;
            }
            else
            {
                dLcValPagto = item.ValTitulo;
            }

            if (request.Filtros.SemDesconto.GetValueOrDefault(false))
            {
                dLcValDesconto = 0;
            }
            else
            {
                dLcValDesconto = item.ValDesconto;
            }

            // ValDescAnt is added even when SemDesconto cleared the discount.
            dLcValDesconto = dLcValDesconto + item.ValDescAnt;

            // SomenteCredito overrides the earlier choice with the larger of the two values, e.g.
            // 100 against 97 gives 100.
            if (request.Filtros.SomenteCredito.GetValueOrDefault(false))
            {
                if (item.ValTitulo > item.ValCredito)
                    dLcValPagto = item.ValTitulo;
                else dLcValPagto = item.ValCredito;
            }

            // A zero credit always ends with a zero payment, whatever the filters chose above.
            if (item.ValCredito == 0)
                dLcValPagto = 0;
        }

        /// <summary>
        /// With layout 0 and a layout whose IniNSU is positive, the row adds its surcharge less its
        /// discount to the running total. Otherwise only the discount is subtracted. A null param
        /// makes the lifted comparison false.
        /// </summary>
        private static void ObterSomTitulos(ProcessarRequest request, ProcessarConfiguracao config,
            decimal dLcValDesconto, CartoesCreditoModel item, FinLayoutCartaoModel param)
        {
            if (request.Filtros.Layout == 0 && param?.IniNSU > 0)
                config.SomTitulos += item.ValAcrescimo - dLcValDesconto;
            else
                config.SomTitulos -= dLcValDesconto;
        }

        /// <summary>
        /// Posts the remaining total only when it is positive. A zero empresa or revenda falls back
        /// to the logged-in one, and through ref the caller sees the replaced values.
        /// </summary>
        private void LancaBanco(int opMutuo, ProcessarRequest request, ProcessarConfiguracao config, ref int empPagamento,
            ref int revPagamento)
        {
            if (config.SomTitulos > 0)
            {
                if (revPagamento == 0)
                    revPagamento = request.RevendaLogada;

                if (empPagamento == 0)
                    empPagamento = request.EmpresaLogada;

                InsereLancamentoBanco(opMutuo, config.SomTitulos, request, config, empPagamento, revPagamento);
            }
        }

        /// <summary>
        /// Uses the same layout test as ObterSomTitulos, so the surcharge stored on the payment
        /// matches the one added to the total.
        /// </summary>
        private static void ObterValAcrescimo(ProcessarRequest request, CartoesCreditoModel item,
            FinLayoutCartaoModel param, FinTituloPagamentoModel finTituloPgto)
        {
            if (request.Filtros.Layout == 0 && param?.IniNSU > 0)
                finTituloPgto.ValAcrescimo = item.ValAcrescimo;
            else
                finTituloPgto.ValAcrescimo = 0.00m;
        }

        /// <summary>
        /// Returns ValTitulo minus ValCredito, or zero when the filter is off or the layout is not
        /// 0. Example: title 100, credit 99.50, tolerance 1 gives a difference of 0.50, which is
        /// within tolerance, so the payment is raised to 100.
        /// </summary>
        private static decimal CalculaDifPagamento(ProcessarRequest request, ref decimal dLcValPagto,
            CartoesCreditoModel item)
        {
            var difPagamento = default(decimal);

            if (request.Filtros.DifPagamentoDesconto.GetValueOrDefault(false) && request.Filtros.Layout == 0)
            {
                difPagamento = item.ValTitulo - item.ValCredito;
                if (difPagamento != 0)
                {
                    // A missing tolerance counts as 0. A negative difference (credit above title)
                    // passes any tolerance of zero or more and also pays the title value.
                    if (difPagamento <= request.Filtros.ValDifPagamentoDesconto.GetValueOrDefault(0))
                        dLcValPagto = item.ValTitulo;
                }
            }

            return difPagamento;
        }

        /// <summary>
        /// Marks a row processed and not for deletion only when it had no error. A failed row keeps
        /// its flags.
        /// </summary>
        private static void ImportaDeleta(bool erro, CartoesCreditoModel item)
        {
            if (!erro)
            {
                item.Importa = "P";
                item.Deleta = "N";
            }
        }

        /// <summary>
        /// The configured payment date wins. Without one, the card row's own date is used.
        /// </summary>
        private static DateTime ObterDataPagamento(ProcessarConfiguracao config, CartoesCreditoModel item)
        {
            return config.DataPagamento == null ? item.Data : config.DataPagamento.Value;
        }

        /// <summary>
        /// Keeps the given revenda unless titles are grouped by revenda and the row carries a
        /// non-zero one.
        /// </summary>
        private static int ObterRevPagamento(ProcessarConfiguracao config, int revPagamento,
            CartoesCreditoModel item)
        {
            if (config.RevendaTitulo && item.Revenda != 0)
            {
                revPagamento = item.Revenda;
            }

            return revPagamento;
        }

        /// <summary>
        /// Returns the grid's revenda when a grid row matches the configured empresa and revenda,
        /// and 1 when none matches.
        /// </summary>
        private static int ObterRevendaAnt(ProcessarRequest request, ProcessarConfiguracao config)
        {
            var vRevendaAnt = default(int);

            var item = request.ObterGridModel.CartoesCreditoModel.Find(x =>
                x.Empresa == config.EmpresaGrid && x.Revenda == config.RevendaGrid);
            if (item != null)
            {
                vRevendaAnt = item.Revenda;
            }
            else
            {
                vRevendaAnt = 1;
            }

            return vRevendaAnt;
        }

        /// <summary>
        /// Takes the origin of the first billing title when there is one. An empty list, a null
        /// list or a null first entry keeps the value passed in.
        /// </summary>
        private static int ObterOrigem1(int vOrigem, List<ObterTitulosFaturamento> titulosFat)
        {
            if (titulosFat != null && titulosFat.Count > 0 && titulosFat[0] != null)
            {
                vOrigem = titulosFat[0].Origem;
            }

            return vOrigem;
        }

        /// <summary>
        /// Looks up the cross reference for the bank with the "CT"/"PG"/"S" arguments. A null
        /// result leaves vRefCruzada as passed in.
        /// </summary>
        private static long ObterRefCruzada1(ProcessarRequest request, ProcessarConfiguracao config,
            int empPagamento, int revPagamento, int vOrigem, long vRefCruzada)
        {
            var cruzada = new ContabilidadeModulo().BuscaCruzada(
                empPagamento,
                revPagamento,
                -1,
                config.Banco,
                vOrigem,
                "CT",
                "PG",
                "S",
                "",
                request.Usuario
            );
            if (cruzada != null)
            {
                vRefCruzada = cruzada.refCruzada;
            }

            return vRefCruzada;
        }

        /// <summary>
        /// "PP" when the title minus the payment is still positive after CNPUtils.RoundToCNP with
        /// -2, otherwise "PT". For example, an exact payment leaves 0 and gives "PT".
        /// </summary>
        private static string ObterStatus(decimal dLcValPagto, CartoesCreditoModel item)
        {
            var sStatus = default(string);

            if (CNPUtils.RoundToCNP(Convert.ToDouble(item.ValTitulo - dLcValPagto), -2) > 0)
                sStatus = "PP";
            else
                sStatus = "PT";

            return sStatus;
        }


        /// <summary>
        /// Creates the operation, history text, title number, cross reference, bank title, history
        /// rows and, for mutuo, the accounting entry, in that order. The transacionou flag carries
        /// success through these steps, and a false flag at the end throws.
        /// </summary>
        private void InsereLancamentoBanco(int opMutuo, decimal somTitulos, ProcessarRequest request,
            ProcessarConfiguracao config, int empPagamento, int revPagamento)
        {
            var iLcEmpresa = request.EmpresaLogada;
            var iLcRevenda = request.RevendaLogada;
            var transacionou = true;
            var dataProc = config.DataLancamentoBanco;
            var iOrigem = -1;
            // Only a negative opMutuo with grouping by revenda posts under the payment empresa and
            // revenda. Zero or positive keeps the logged-in ones.
            if (opMutuo < 0)
            {
                if (config.RevendaTitulo)
                {
                    iLcEmpresa = empPagamento;
                    iLcRevenda = revPagamento;
                }
            }

            // The operation number is taken before anything is written, and the title and its
            // history rows use that same number.
            var operacao = new FuncoesGerais(DbContext).BuscaProximoNumero(iLcEmpresa, iLcRevenda, "GER_OPERACAO",
                "OPERACAO", 1, "", 0);

            var gerOperacaoModulo = new GerOperacaoModulo(DbContext);

            var dLcValLancamento = request.ObterGridModel.ValorCredito;
            // May replace the accumulated total with the credit value shown on the grid.
            somTitulos = SomaTitulos(somTitulos, request, dLcValLancamento);

            var gerOperacao = new GerOperacaoModel()
            {
                Empresa = iLcEmpresa,
                Revenda = iLcRevenda,
                Operacao = operacao,
                DtaOperacao = DateTime.Now,
                DesOperacao = "Operacao Financeira",
                OperacaoMutuo = opMutuo <= 0 ? null : opMutuo,
                Usuario = request.Usuario
            };

            var result = gerOperacaoModulo.CriaRegistroGerOperacao(gerOperacao);
            // A failed operation insert sets the flag false here, and InsereTitulo then skips the
            // title.
            transacionou = GravaLogErro(transacionou, iLcEmpresa, iLcRevenda, result);

            var sHistorico = ObterHistorico(dataProc);

            // Lancamento is stored in a field because Historico uses it to link each history row
            // to this bank title.
            Lancamento = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(iLcEmpresa, iLcRevenda,
                "FIN_TITULO", "LANCA_BANCO", 1, "", 0);

            long vRefCruzada = -1;
            var sOrigem = ObterOrigem(config);
            // Conversion failure is swallowed and leaves iOrigem at -1. That is the case for the
            // "null" sentinel from ObterOrigem. A null config.Origem converts to 0.
            try
            {
                iOrigem = Convert.ToInt32(sOrigem);
            }
            catch
            {
            }

            // When no integration revenda is configured for the payment empresa and revenda, the
            // logged-in revenda is used.
            var revendaIntegracao = new GerRevendaModulo(DbContext).RevendaIntegracaoContabil(empPagamento, revPagamento)
                ?? request.RevendaLogada;

            ObterRefCruzada(opMutuo, request, config, ref transacionou, iOrigem, revendaIntegracao, ref vRefCruzada);

            // The bank title is received and fully settled, and every date on it is the configured
            // bank date. The "null" sentinel stores no origin, and a cross reference of -1 or less
            // stores neither the reference nor its revenda.
            var titulo = new FinTituloModel()
            {
                Empresa = iLcEmpresa,
                Revenda = iLcRevenda,
                Tipo = "BC",
                TipoCobranca = opMutuo > 0 ? "M" : "S",
                Autorizacao = "S",
                Status = "PT",
                Titulo = Lancamento,
                Duplicata = "00",
                Cliente = BuscaClienteRevenda(iLcEmpresa, iLcRevenda),
                Operacao = operacao,
                Departamento = config.Departamento > -1 ? config.Departamento : null,
                Usuario = request.Usuario,
                DataEmissao = dataProc,
                DataContabil = dataProc,
                DataVencimento = dataProc,
                DataCancelamento = dataProc,
                PagarReceber = "R",
                Historico = sHistorico,
                ValorTitulo = somTitulos,
                Banco = config.Banco,
                Grupo = config.Grupo,
                Transacao = config.Transacao,
                Origem = sOrigem == null || sOrigem == "null" ? null : Convert.ToInt32(sOrigem),
                DataUltimaAlteracao = DateTime.Now,
                RefCruzada = vRefCruzada <= -1 ? null : vRefCruzada,
                RevendaRefCruzada = vRefCruzada <= -1 ? null : revendaIntegracao
            };

            // The title is written only while every earlier step has left the flag true.
            transacionou = InsereTitulo(transacionou, titulo);

            var lctoHistorico = 0;
            Historico(opMutuo, request, ref transacionou, operacao, ref lctoHistorico, iLcEmpresa, iLcRevenda);

            // Throws error 2176 when any step failed.
            ErroLancamento(transacionou);
        }

        private static void ErroLancamento(bool transacionou)
        {
            if (!transacionou)
                throw new BeltaroException("[Erro 2176] Erro ao inserir lançamento bancário.");
        }

        /// <summary>
        /// Writes one history row per LstHistorico entry under Lancamento, numbered 1, 2, 3 and so
        /// on. The loop stops at the first failed insert. After the loop, the accounting step runs
        /// with the current flag.
        /// </summary>
        private void Historico(int opMutuo, ProcessarRequest request, ref bool transacionou, int operacao,
            ref int lctoHistorico, int iLcEmpresa, int iLcRevenda)
        {
            if (transacionou)
            {
                foreach (var consulta in LstHistorico)
                {
                    if (transacionou)
                    {
                        lctoHistorico = lctoHistorico + 1;

                        // Each entry holds seven ';'-separated fields: empresa, revenda, title,
                        // duplicate, client, type and value. The numeric fields must convert, or
                        // Convert throws.
                        var vVetor = consulta.Split(';');

                        var model = new FinHistoricoTituloModel()
                        {
                            Empresa = iLcEmpresa,
                            Revenda = iLcRevenda,
                            Titulo = Lancamento,
                            Duplicata = "00",
                            Cliente = BuscaClienteRevenda(iLcEmpresa, iLcRevenda),
                            Tipo = "BC",
                            NroLancamento = lctoHistorico,
                            EmpresaHistorico = Convert.ToInt32(vVetor[0]),
                            RevendaHistorico = Convert.ToInt32(vVetor[1]),
                            TituloHistorico = Convert.ToInt32(vVetor[2]),
                            DuplicataHistorico = vVetor[3],
                            ClienteHistorico = Convert.ToInt32(vVetor[4]),
                            TipoHistorico = vVetor[5],
                            ValTitulo = Convert.ToDecimal(vVetor[6])
                        };

                        if (!new FinHistoricoTituloModulo(DbContext).InsertFinHistoricoTitulo(model))
                        {
                            transacionou = false;
                            // Leaving at the first failure keeps the flag false for
                            // LancaContabilidade and ErroLancamento.
                            break;
                        }
                    }
                }

                // Runs only when the loop started with a true flag.
                transacionou = LancaContabilidade(opMutuo, request, transacionou, operacao);
            }
        }

        /// <summary>
        /// Appends the accumulated title history to a fixed description with the date as
        /// dd/MM/yyyy, cut to 4000 characters.
        /// </summary>
        private string ObterHistorico(DateTime dataProc)
        {
            var sHistorico = $"LANC. REF. A BAIXA DE CARTÃO DE CRÉDITO DO DIA {dataProc:dd/MM/yyyy}:{Historico_Titulo}";
            if (sHistorico.Length > 4000) sHistorico = sHistorico.Substring(0, 4000);
            return sHistorico;
        }

        /// <summary>
        /// With layout 0, a positive grid credit that differs from the total, and LancaBanco on,
        /// the grid credit replaces the total. Example: a total of 500 and a credit of 490 post
        /// 490.
        /// </summary>
        private static decimal SomaTitulos(decimal somTitulos, ProcessarRequest request, decimal dLcValLancamento)
        {
            if (request.Filtros.Layout == 0 && dLcValLancamento > 0 && dLcValLancamento != somTitulos)
            {
                if (request.Filtros.LancaBanco.GetValueOrDefault(false))
                {
                    somTitulos = dLcValLancamento;
                }
            }

            return somTitulos;
        }

        /// <summary>
        /// Passes a false flag through without inserting.
        /// </summary>
        private bool InsereTitulo(bool transacionou, FinTituloModel finTitulo)
        {
            if (transacionou && !new FinTituloModulo(DbContext).InsereTitulo(finTitulo))
                transacionou = false;
            return transacionou;
        }

        /// <summary>
        /// Only mutuo operations (opMutuo above zero) get an accounting entry, under the logged-in
        /// empresa and revenda. Success means the call returned non-null.
        /// </summary>
        private static bool LancaContabilidade(int opMutuo, ProcessarRequest request, bool transacionou,
            int operacao)
        {
            if (opMutuo > 0 & transacionou)
            {
                transacionou = new ContabilidadeModulo().LancaContabilidade(request.EmpresaLogada,
                    request.RevendaLogada,
                    request.Usuario, operacao, operacao, "A", $"IC;{DateTime.Now:dd/MM/yyyy};CT;{request.Usuario}", 0, "", 0) != null;
            }

            return transacionou;
        }

        /// <summary>
        /// Only for a mutuo operation, looks up the "BC"/"LC"/"M" cross reference for the bank and
        /// origin. The flag becomes true only when a reference above -1 comes back.
        /// </summary>
        private static void ObterRefCruzada(int opMutuo, ProcessarRequest request, ProcessarConfiguracao config,
            ref bool transacionou, int iOrigem, int revendaIntegracao, ref long refCruzada)
        {
            if (opMutuo > 0)
            {
                var cruzada = new ContabilidadeModulo().BuscaCruzada(
                    request.EmpresaLogada,
                    request.RevendaLogada,
                    -1,
                    config.Banco,
                    iOrigem,
                    "BC",
                    "LC",
                    "M",
                    "",
                    revendaIntegracao
                );
                refCruzada = cruzada.refCruzada;
                transacionou = refCruzada > -1;
            }
        }

        /// <summary>
        /// An empty origin becomes the literal string "null", which callers read as having no
        /// origin.
        /// </summary>
        private static string ObterOrigem(ProcessarConfiguracao config)
        {
            var iOrigem = default(string);
            if (config.Origem != "")
                iOrigem = config.Origem;
            else
                iOrigem = "null";
            return iOrigem;
        }

        /// <summary>
        /// Only the exact message "Nenhum registro foi gravado" counts as failure. It is also
        /// written to the error log, and any other result keeps the flag.
        /// </summary>
        private bool GravaLogErro(bool transacionou, int iLcEmpresa, int iLcRevenda, string result)
        {
            if (result.Equals("Nenhum registro foi gravado"))
            {
                transacionou = false;
                new FuncoesGerais(DbContext).GravaLogErro(iLcEmpresa, iLcRevenda,
                    "Erro ao incluir operação.", "Importação de cartão de crédito", result);
            }

            return transacionou;
        }

        /// <summary>
        /// Resolves the client linked to the empresa and revenda and casts it to int.
        /// </summary>
        private static int BuscaClienteRevenda(int empresa, int revenda)
        {
            var revendaModulo = new GerRevendaModulo();
            return (int)revendaModulo.ObterRevendaCliente(empresa, revenda);
        }

        /// <summary>
        /// A non-empty NSU goes through RetiraZeros before the search is handed to FinTituloModulo.
        /// </summary>
        public static List<BuscaTitulosResponse> BuscaTitulos(BuscaTitulosRequest request)
        {
            if (!string.IsNullOrEmpty(request.Nsu))
            {
                request.Nsu = RetiraZeros(request.Nsu);
            }

            return new FinTituloModulo().BuscaTitulos(request);
        }
    }
}
