/*
 * Moves requested parts from one service solicitation of a workshop attendance to another, and
 * reprices the parts of a solicitation when its service type changes. TrocarPecaSolicitacao checks
 * the source and target solicitations, prices the part for the target's service type and moves it
 * to the target under the target's BrirazoPeca entry number. It then writes a log row and updates
 * the target solicitation. TrocarTodasPecasSolicitacao repeats that move for each part listed on
 * the source, passing one shared transaction so that all moves succeed or fail together.
 * AtualizarValorPecaPorSolicitacao recalculates price and discount for each listed part and copies
 * them to the service order when the attendance has one. Each method opens, commits and rolls back
 * its own transaction only when the caller passes none.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Utils.Extensions;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Moves one requested part, identified by NroSolicitacao and NroLancamento, to the
        /// solicitation NroNovaSolicitacao and returns the moved row as read back from the target.
        /// All checks and the price lookup run before any transaction is opened, so a failed check
        /// leaves nothing to roll back.
        /// </summary>
        public OfiPecaSolicitadaModel TrocarPecaSolicitacao(OfiPecaSolicitadaAltModel registro, DbTransaction dbTransaction = null, IPecItemEstoqueModulo pecItemEstoqueModulo = null)
        {
            // The target number is nullable in the model. It is required here because it drives
            // the lookup, the new row and the entry number update.
            if (registro.NroNovaSolicitacao == null)
            {
                throw new BeltaroException($"Campo requerido não informado. {nameof(registro.NroNovaSolicitacao)}");
            }

            // infoSol is the target solicitation. Its service type sets the price and its
            // BrirazoPeca value becomes the new entry number.
            var infoSol = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroNovaSolicitacao.GetValueOrDefault(), dbTransaction);

            if (infoSol == null)
            {
                throw new BeltaroException("Solicitação não encontrada.");
            }

            var fun = new FuncoesGerais(DbContext);

            // Permission is checked for function 502 for the requesting user. Without it the
            // method throws before anything is written.
            if (!fun.PermissaoFuncao(registro.Usuario, 502, dbTransaction))
            {
                throw new BeltaroException($"Usuário não possui permissão para esta função.\r\nFunção [{502}].");
            }

            // solicitacao is the source solicitation the part leaves from. It is read separately
            // from the target because both must pass different checks.
            OfiSolicitacaoResultModel solicitacao = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, dbTransaction);

            // A source that already has a quote cannot give up parts.
            if (solicitacao.NroOrcamento != null)
            {
                throw new BeltaroException("Solicitação do Atendimento {0} já possui Orçamento gerado.".FormatWith(registro.NroSolicitacao.ToString()));
            }

            // A situacao of 6 or higher is treated as an opened service order, and the message
            // sends the user to make the swap on the O.S. instead.
            if (solicitacao.Situacao >= 6)
            {
                throw new BeltaroException("Ordem de Serviço já aberta" + ". A troca deve ser realizada na O.S.");
            }

            // The source's OS number, if any, is passed along to VerificaOfiPeca. Its result
            // supplies the stock item, quantity and discount percentage used below.
            var infoPeca = VerificaOfiPeca(registro, solicitacao.NroOS?.ToInt(), dbTransaction);

            var desPecaTroca = pecItemEstoqueModulo.ObterItemEstoquePub(registro.Empresa, infoPeca.ItemEstoque.GetValueOrDefault(), dbTransaction);

            var tipoServicoPeca = 0;

            if (infoSol.TipoServicoOs != null)
            {
                switch (infoSol.TipoServicoOs)
                {
                    case 'F':
                    case 'H':
                    case 'E':
                        {
                            tipoServicoPeca = 0;
                            break;
                        }

                    case 'R':
                        {
                            tipoServicoPeca = 1;
                            break;
                        }

                    case 'G':
                        {
                            tipoServicoPeca = 2;
                            break;
                        }

                    case 'I':
                        {
                            tipoServicoPeca = 3;
                            break;
                        }
                }
            }

            // Unit price of the item for the target's service type. The letter is also passed as
            // text, so the lookup receives both the mapped enum and the raw type.
            decimal PrcPeca = funcoesGeraisOficinaApplicationModulo.BuscaPrecoPeca(
                                                registro.Empresa,
                                                registro.Revenda, 
                                                infoPeca.ItemEstoque.GetValueOrDefault(), 
                                                (TipoServicoOficinaEnum)tipoServicoPeca, 
                                                "",
                                                null,
                                                 null,
                                                 infoSol.TipoServicoOs.ToString(),
                                                 null,
                                                 null,
                                                 0,
                                                 null,
                                                 null,
                                                 false,
                                                 null,
                                                 null, 
                                                 null,
                                                 null,
                                                 0,
                                                 null,
                                                 null
                                                 );

            decimal vlrDes = 0;

            // The discount amount is rebuilt from the stored percentage at the new price. For
            // example, price 80.00, quantity 3 and 12.5% give 80 × 3 × 0.125 = 30.00. With no
            // positive percentage the discount is 0.
            if (infoPeca.PerDesconto > 0)
            {
                vlrDes = Math.Round(PrcPeca * infoPeca.Quantidade.GetValueOrDefault() * (infoPeca.PerDesconto.GetValueOrDefault() / 100), 2);
            }

            // The moved part takes the target's current BrirazoPeca value as its entry number. The
            // same number is used later to read the row back.
            int prxLan = infoSol.BrirazoPeca;

            var transacional = false;

            // transacional records whether this call owns the transaction. Only the owner commits
            // or rolls back, so a caller's transaction, as in TrocarTodasPecasSolicitacao, stays
            // open for its other work.
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacional = true;
            }

            try
            {
                // The swap model carries both the old key (source number and entry) and the new
                // key (target number and entry), together with the recomputed values converted to
                // double.
                var trocaPecaOS = new OfiPecaSolicitadaTrocarModel
                {
                    Empresa = registro.Empresa,

                    Revenda = registro.Revenda,

                    Contato = registro.Contato,

                    NroSolicitacao = registro.NroSolicitacao,

                    NroLancamento = registro.NroLancamento,

                    NroNovaSolicitacao = registro.NroNovaSolicitacao.GetValueOrDefault(),

                    NroNovoLancamento = prxLan,

                    NovoVlrUnitario = PrcPeca.ToDouble(),

                    NovoVlrDesconto = vlrDes.ToDouble()
                };

                ofiPecaSolicitadaModulo.TrocarDeSolicitacao(trocaPecaOS, dbTransaction);

                var funcoesGeraisOficina = new FuncoesGeraisOficinaModulo(DbContext);

                // Builds a log statement for the swap that records the part description, the
                // source solicitation and both solicitation numbers. It only builds the text; the
                // next line executes it in the same transaction.
                var logPeca = funcoesGeraisOficina.SQLLogLancamento(registro.Empresa,
                                                                    registro.Revenda,
                                                                    registro.Usuario,
                                                                    "P",
                                                                    registro.Contato.ToString(),
                                                                    registro.NroLancamento.ToString(),
                                                                    desPecaTroca,
                                                                    registro.NroSolicitacao.ToString(),
                                                                    solicitacao.DesSolicitacao,
                                                                    registro.NroSolicitacao.ToString(),
                                                                    registro.NroNovaSolicitacao.ToString(),
                                                                    "",
                                                                    "S",
                                                                    dbTransaction);

                DbContext.Execute(logPeca, new { }, dbTransaction);

                // Updates the target's BrirazoPeca after the part is inserted under it. Within a
                // shared transaction, a later swap to the same target reads the updated value.
                ofiSolicitacaoModulo.AtualizaBrirazoPecaoOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroNovaSolicitacao.GetValueOrDefault(), dbTransaction);

                if (transacional)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                // The transaction is rolled back only if this call opened it; a caller's
                // transaction is left for the caller to end. The exception is always rethrown.
                if (transacional)
                {
                    DbContext.RollbackTransaction();
                }

                throw;
            }

            // After its own commit the row is read without a transaction. With a caller's
            // transaction it must read through that transaction, because the move is not yet
            // committed.
            return ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(registro.Empresa, registro.Revenda, (int)registro.Contato, registro.NroNovaSolicitacao.GetValueOrDefault(), prxLan, transacional ? null : dbTransaction);
        }

        /// <summary>
        /// Moves every part listed on the source solicitation to the target and returns the parts
        /// now listed on the target.
        /// </summary>
        public List<OfiPecaSolicitadaModel> TrocarTodasPecasSolicitacao(OfiPecaSolicitadaAltModel registro, DbTransaction dbTransaction = null, IPecItemEstoqueModulo pecItemEstoqueModulo = null)
        {
            // The target is checked with no transaction, before one is opened. This fails fast
            // when the target does not exist.
            var infoSol = ofiSolicitacaoModulo.ObterOfiSolicitacao(registro.Empresa, registro.Revenda, registro.Contato, registro.NroNovaSolicitacao.GetValueOrDefault(), null);

            if (infoSol == null)
            {
                throw new BeltaroException("Solicitação não encontrada.");
            }

            var transacional = false;

            // One transaction covers all moves. Because it is passed down, each inner
            // TrocarPecaSolicitacao sees a non-null transaction and neither commits nor rolls back
            // on its own.
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacional = true;
            }

            try
            {
                // The parts are listed inside the transaction before any are moved, so the loop
                // works over a fixed list.
                var lstPecasSolicitadas = ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(registro.Empresa, registro.Revenda, registro.Contato, registro.NroSolicitacao, null, dbTransaction);

                foreach (var item in lstPecasSolicitadas)
                {
                    var itemTroca = new OfiPecaSolicitadaAltModel()
                    {
                        Empresa = item.Empresa,

                        Revenda = item.Revenda,

                        Contato = item.Contato,

                        NroSolicitacao = item.NroSolicitacao,

                        NroLancamento = item.NroLancamento,

                        Usuario = registro.Usuario,

                        NroNovaSolicitacao = registro.NroNovaSolicitacao
                    };

                    // Each inner call repeats the permission check and the quote and situation
                    // checks, and reads the target again through the shared transaction. The first
                    // part that fails stops the loop and rolls back every move made so far.
                    TrocarPecaSolicitacao(itemTroca, dbTransaction, pecItemEstoqueModulo);
                }

                if (transacional)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (transacional)
                {
                    DbContext.RollbackTransaction();
                }

                throw;
            }

            // The same rule for choosing the transaction applies as in TrocarPecaSolicitacao: none
            // after its own commit, the caller's one otherwise.
            return ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(registro.Empresa, registro.Revenda, registro.Contato, registro.NroNovaSolicitacao, null, transacional ? null : dbTransaction);
        }

        /// <summary>
        /// Recalculates unit price, discount amount and discount percentage for the parts of a
        /// solicitation, priced for novoTipoServico. The results are written to the requested parts
        /// and, if the attendance has an OS number, to the service order parts as well.
        /// </summary>
        public void AtualizarValorPecaPorSolicitacao(int empresa, int revenda, long contato, int nroSolicitacao, string novoTipoServico, DbTransaction dbTransaction = null)
        {
            // All lookups here run before the transaction is opened. Marca and TIPO_MARCA feed the
            // RENNOTIA check inside the loop.
            var marca = GerMarcaModulo.ObterMarca(empresa, revenda);
            var TipoMarca = GerRevendaModulo.BuscaGerRevenda(empresa, revenda, "TIPO_MARCA");
            var tipoServicoAtual = ofiSolicitacaoModulo.ObterTipoServico(empresa, revenda, contato, nroSolicitacao, dbTransaction);
            var ofiTipoServico = new OfiTipoServicoModulo(DbContext);
            var tipoServico = ofiTipoServico.GetOfiTipoServicoOs(empresa, revenda, novoTipoServico, dbTransaction);
            var dptoTipo = ofiAtendimentoModulo.BuscaDepartamentoTiposTransacao(empresa, revenda, contato, dbTransaction);
            var nroAtendimento = ofiAtendimentoModulo.BuscaNroOSAtendimento(empresa, revenda, contato, dbTransaction);
            var peca_politica_preco_rennotia = ofiSolicitacaoModulo.ObterPoliticaPrecoPeca(empresa, revenda, contato, nroSolicitacao, dbTransaction);
            // A stored price policy greater than zero marks the pricing as transaction-based. For
            // RENNOTIA with marca type C, a G or R service type with its own policy can also switch
            // this on.
            var tipTransacao = peca_politica_preco_rennotia != null && peca_politica_preco_rennotia > 0;
            var pctAcrescimoTipoTransacao = "";
            // The department's internal transaction type, when present, is passed to the price
            // lookup as the cost-increase key.
            if (dptoTipo.TipoTransacaoInt != "")
            {
                pctAcrescimoTipoTransacao = dptoTipo.TipoTransacaoInt;
            }

            if (tipoServico.ObterDescricao() == "I" && pctAcrescimoTipoTransacao != "")
            {
                if (moduloFuncoesGeraisOficina.ObterPercentualAcrescimoCustoMedio(pctAcrescimoTipoTransacao).IsEqual(0) ||
                    tipoServicoAtual == novoTipoServico)
                {
                    pctAcrescimoTipoTransacao = "";
                }
            }

            var transacional = false;

            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                transacional = true;
            }

            try
            {
                decimal PrcPeca = default;
                decimal VlrDesconto = default;
                decimal PerDesconto = default;
                int tipoServicoPeca = 0;
                var tipoServicaoKit = false;

                // Each iteration starts by clearing tipoServicaoKit, so a kit result from the
                // previous part does not carry over.
                foreach (var resultPecasSolicitadas in ofiPecaSolicitadaModulo.ObterOfiPecaSolicitada(empresa, revenda, contato, nroSolicitacao, false, dbTransaction))
                {
                    tipoServicaoKit = false;
                    // A part that belongs to a kit is skipped when CalculaPrecoServico returns
                    // true for that kit. Its stored values stay as they were.
                    if (resultPecasSolicitadas.Kit > 0)
                    {
                        tipoServicaoKit = pecKitModulo.CalculaPrecoServico(resultPecasSolicitadas.Empresa, resultPecasSolicitadas.Kit.GetValueOrDefault());
                    }

                    if (!tipoServicaoKit)
                    {
                        // The pricing policy starts from the solicitation's stored policy, or 0
                        // when none is stored.
                        tipoServicoPeca = peca_politica_preco_rennotia ?? 0;
                        if (CNPMarcas.VerificaMarca(marca, "RENNOTIA") && TipoMarca == "C")
                        {
                            if (tipoServico.ObterDescricao() == "G" || tipoServico.ObterDescricao() == "R")
                            {
                                var politicaPrecoRENNOTIA = ofiTipoServico.ObterPoliticaPrecoTipoServicoRENNOTIA(empresa, revenda, novoTipoServico);
                                // A positive policy for the new service type replaces the stored
                                // one and is saved on the solicitation. tipTransacao is never
                                // reset inside the loop, so it stays true for the remaining parts.
                                if (politicaPrecoRENNOTIA.PoliticaPrecoPecas > 0)
                                {
                                    tipTransacao = true;
                                    tipoServicoPeca = politicaPrecoRENNOTIA.PoliticaPrecoPecas;
                                    ofiSolicitacaoModulo.AtualizarPoliticaPrecoPeca(resultPecasSolicitadas.Empresa, resultPecasSolicitadas.Revenda, resultPecasSolicitadas.Contato, resultPecasSolicitadas.NroSolicitacao, politicaPrecoRENNOTIA.PoliticaPrecoPecas, dbTransaction);
                                }
                            }
                        }

                        // Price of the part for the new service type. The lookup takes the
                        // cost-increase key, the transaction flag and the policy chosen above.
                        PrcPeca = new FuncoesGeraisOficinaApplicationModulo(null).BuscaPrecoPeca(
                                            resultPecasSolicitadas.Empresa,
                                            resultPecasSolicitadas.Revenda,
                                            resultPecasSolicitadas.ItemEstoque.GetValueOrDefault(),
                                            tipoServico,
                                            null,
                                            null,
                                            null,
                                            novoTipoServico,
                                            pctAcrescimoTipoTransacao,
                                             null,
                                            0,
                                            null,
                                            null,
                                            false,
                                            null,
                                            tipTransacao,
                                            null,
                                            null,
                                            tipoServicoPeca,
                                            null,
                                            null
                                            );

                        // Both discount values are reset for each part, so a part without a
                        // discount never inherits the previous part's values.
                        VlrDesconto = default;
                        PerDesconto = default;

                        if (tipoServico.ObterDescricao() == "I")
                        {
                            VlrDesconto = default;
                            PerDesconto = default;
                        }
                        else
                        {
                            // The percentage is kept and the amount is recomputed at the new
                            // price. For example, price 50.00, quantity 2 and 10% give 10.00.
                            if (resultPecasSolicitadas.PerDesconto > 0)
                            {
                                VlrDesconto = Math.Round(PrcPeca * resultPecasSolicitadas.Quantidade.GetValueOrDefault() * (resultPecasSolicitadas.PerDesconto.GetValueOrDefault() / 100), 2);
                                PerDesconto = resultPecasSolicitadas.PerDesconto.GetValueOrDefault();
                            }
                        }

                        ofiPecaSolicitadaModulo.AlterarValores(resultPecasSolicitadas.Empresa, resultPecasSolicitadas.Revenda, resultPecasSolicitadas.Contato, resultPecasSolicitadas.NroSolicitacao, resultPecasSolicitadas.NroLancamento, PrcPeca, VlrDesconto, PerDesconto, dbTransaction);

                        // nroAtendimento greater than 0 means the attendance has an OS number. The
                        // same price and discount are then applied to the matching OS part, in the
                        // same transaction.
                        if (nroAtendimento > 0) {
                            ofiPecaOSModulo.AtualizarValorPeloIdAtendimento(resultPecasSolicitadas.Empresa, resultPecasSolicitadas.Revenda, resultPecasSolicitadas.Contato, resultPecasSolicitadas.NroSolicitacao, resultPecasSolicitadas.NroLancamento, PrcPeca.ToDouble(), VlrDesconto.ToDouble(), PerDesconto.ToDouble(), dbTransaction);
                        }
                    }
                }

                // Only a transaction this method opened is committed here. A caller's transaction
                // is left open for the caller to commit.
                if (transacional)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (transacional)
                {
                    DbContext.RollbackTransaction();
                }

                throw;
            }
        }
    }
}
