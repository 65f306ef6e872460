/*
 * Replaces one stock item (ItemSubstituido) with another (ItemSubstituto) across every resale unit
 * of a company. RetornaInformacoesModalSubstituicaoPecas prepares the modal data and may throw an
 * exception that asks the user to confirm. RealizaSubstituicaoPeca then picks one of two paths,
 * based on whether RetornaItemEstoquePub returns text for the substitute's public code. Each path
 * runs all its writes in one DbContext transaction and loops over the resale units, changing
 * request.Revenda on each pass before calling EfetivaSubstituicaoPecas.
 * InicializaSubstituicaoPecas and TrocaTabelas copy attributes between the two items and move
 * references in many tables to the new item, all inside the caller's transaction.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Fabrica.Citroen.Modulo;
using MelveLin.Fabrica.Tordavik.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Faturamento.Modulos;
using MelveLin.GestaoMateriaisConsumo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, DTO.Interfaces.Pecas.IPecItemEstoqueModulo
    {

        /// <summary>
        /// Fills the modal's accounting quantity and, on the path where the substitute code
        /// resolves, sets Demanda to 2. When the code does not resolve, it runs a two-round
        /// confirmation by throwing an exception. The returned object is what the client later
        /// sends back as request.ResultModalSubstituicao.
        /// </summary>
        public RetornaInformacoesModalSubstituicaoPecasResult RetornaInformacoesModalSubstituicaoPecas(RealizaSubstituicaoPecasRequest request)
        {
            RetornaInformacoesModalSubstituicaoPecasResult resultado = new RetornaInformacoesModalSubstituicaoPecasResult
            {
                ResultModalSubstituicao = new ModalSubstituicaoPecasResult()
            };

            // Reads the resale record of the replaced item. When no record is found, QtContabil
            // stays 0, and SubsCancelada can then never report a cancellation.
            var pecItemRevenda = new PecItemRevendaModulo().ObterRegistroPecItemRevenda(request.ItemSubstituido.Empresa, request.ItemSubstituido.Empresa, request.ItemSubstituido.ItemEstoque, null);

            double qtContabil = 0;
            bool temQuantidadeParaCobrir = false;

            if (pecItemRevenda != null)
            {
                qtContabil = pecItemRevenda.QtdContabil;
            }

            // A non-empty result here picks the same branch that RealizaSubstituicaoPeca takes for
            // GeraMovimentos. An empty or null result picks the TrocaItemTabelas path.
            if (!string.IsNullOrEmpty(RetornaItemEstoquePub(request.Empresa, request.ItemSubstituto.ItemEstoquePub)))
            {
                temQuantidadeParaCobrir = true;
            }

            if (!temQuantidadeParaCobrir)
            {
                if (request.ItemSubstituto != null)
                {
                    // Confirmation round trip. On the first call the answer is empty, so a
                    // BeltaroException with OperacaoNecessitaConfirmacao carries a yes/no dialog
                    // back to the client. The client repeats the call with the answer filled in.
                    // "N" aborts, and any other non-empty answer goes on.
                    if (string.IsNullOrEmpty(request.PerguntaConfirmaSubstituicaoClassificacaoFiscalDiferente))
                    {
                        var askMessage = ExceptionManager.ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Confirma substituir item [{request.ItemSubstituto.ItemEstoque}] pelo NOVO item [{request.ItemSubstituido.ItemEstoque}]?");
                        throw new ExceptionManager.BeltaroException(
                            OP_CONF,
                            "",
                            null,
                            (int?)BadRequestCodes.OperacaoNecessitaConfirmacao,
                            "",
                            askMessage
                        );
                    }
                    else if (request.PerguntaConfirmaSubstituicaoClassificacaoFiscalDiferente == "N")
                    {
                        // Cancelling is reported as a generic error, so no modal data is returned
                        // to the client.
                        throw new BeltaroException("Substituição cancelada.", null, (int?)BadRequestCodes.ErroGenerico);
                    }
                }
                // Only the accounting quantity is set on this branch, so Demanda keeps whatever
                // default the new ModalSubstituicaoPecasResult has.
                resultado.ResultModalSubstituicao.QtContabil = qtContabil;
            }
            else
            {
                resultado.ResultModalSubstituicao.QtContabil = qtContabil;
                // Demanda 2 marks the branch where the substitute resolves.
                // RealizaSubstituicaoPeca sets the same value again on its matching branch.
                resultado.ResultModalSubstituicao.Demanda = 2;
            }

            return resultado;
        }

        /// <summary>
        /// Counts as cancelled only when there is stock to move and the user left out at least one
        /// of department, entry transaction or exit transaction. For example, QtContabil 5 with
        /// TransacaoSaida empty gives true. QtContabil 0 gives false even when all three are empty.
        /// </summary>
        public bool SubsCancelada(RealizaSubstituicaoPecasRequest request)
        {
            return (request.ResultModalSubstituicao.QtContabil > 0) &&
                (string.IsNullOrEmpty(request.ResultModalSubstituicao.Departamento) ||
                    string.IsNullOrEmpty(request.ResultModalSubstituicao.TransacaoEntrada) ||
                    string.IsNullOrEmpty(request.ResultModalSubstituicao.TransacaoSaida));
        }

        /// <summary>
        /// Writes the stock movements for one resale unit. It does nothing unless both items carry
        /// resale info and department, entry and exit transactions are all filled in.
        /// clienteRevenda must have a value, because .Value throws InvalidOperationException on
        /// null.
        /// </summary>
        public void GeraMovimentos(RealizaSubstituicaoPecasRequest request, ParamEfetivaSubstituicaoModel paramEfetiva, int? clienteRevenda, char? imprimeNfAjuste, bool calculaPisCofinsE, bool calculaPisCofinsS, IDbTransaction transacao)
        {
            // The three values come from the modal result the client sent, not from paramEfetiva.
            // They are the same for every resale unit in the loop of RealizaSubstituicaoPeca.
            var departamento = request.ResultModalSubstituicao.Departamento;
            var transacaoEntrada = request.ResultModalSubstituicao.TransacaoEntrada;
            var transacaoSaida = request.ResultModalSubstituicao.TransacaoSaida;

            if (request.ItemSubstituido.InformacaoItemRevenda != null && request.ItemSubstituto.InformacaoItemRevenda != null && !string.IsNullOrEmpty(transacaoEntrada) && !string.IsNullOrEmpty(transacaoSaida) && !string.IsNullOrEmpty(departamento))
            {
                // First of four calls. Entry ('E') and exit ('S') are issued for TipoQtde "C",
                // then the same pair again for "T". Each entry uses calculaPisCofinsE and each
                // exit uses calculaPisCofinsS. All four use Processo 'E' and the quantities and
                // ICMS values that EfetivaSubstituicaoPecas left in paramEfetiva.
                GeraMovimento(new GeraMovimentoRequest
                {
                    Request = request,
                    TransacaoEntrada = transacaoEntrada,
                    TransacaoSaida = transacaoSaida,
                    Departamento = departamento.ToInt(),
                    Opcao = 'E',
                    CalculaPisCofins = calculaPisCofinsE,
                    TipoQtde = "C",
                    QuantidadeMovto = (int)paramEfetiva.QuantidadeMovto,
                    ValorMovto = paramEfetiva.ValorMovto,
                    QuantidadeTerc = (int)(paramEfetiva.QuantidadeTerc ?? 0),
                    ImprimeNFAjuste = imprimeNfAjuste,
                    ClienteRevenda = clienteRevenda.Value,
                    BaseICMRetASubs = paramEfetiva.BaseICMRetASubs,
                    ValorICMRetASubs = paramEfetiva.ValorICMRetASubs,
                    Processo = 'E'
                }, transacao);
                // Exit counterpart of the previous call for TipoQtde "C", with the same quantity
                // and value. The cast to int drops any fractional part of QuantidadeMovto, so 3.7
                // becomes 3.
                GeraMovimento(new GeraMovimentoRequest
                {
                    Request = request,
                    TransacaoEntrada = transacaoEntrada,
                    TransacaoSaida = transacaoSaida,
                    Departamento = departamento.ToInt(),
                    Opcao = 'S',
                    CalculaPisCofins = calculaPisCofinsS,
                    TipoQtde = "C",
                    QuantidadeMovto = (int)paramEfetiva.QuantidadeMovto,
                    ValorMovto = paramEfetiva.ValorMovto,
                    QuantidadeTerc = (int)(paramEfetiva.QuantidadeTerc ?? 0),
                    ImprimeNFAjuste = imprimeNfAjuste,
                    ClienteRevenda = clienteRevenda.Value,
                    BaseICMRetASubs = paramEfetiva.BaseICMRetASubs,
                    ValorICMRetASubs = paramEfetiva.ValorICMRetASubs,
                    Processo = 'E'
                }, transacao);
                // Entry movement for TipoQtde "T". A null QuantidadeTerc is sent as 0.
                GeraMovimento(new GeraMovimentoRequest
                {
                    Request = request,
                    TransacaoEntrada = transacaoEntrada,
                    TransacaoSaida = transacaoSaida,
                    Departamento = departamento.ToInt(),
                    Opcao = 'E',
                    CalculaPisCofins = calculaPisCofinsE,
                    TipoQtde = "T",
                    QuantidadeMovto = (int)paramEfetiva.QuantidadeMovto,
                    ValorMovto = paramEfetiva.ValorMovto,
                    QuantidadeTerc = (int)(paramEfetiva.QuantidadeTerc ?? 0),
                    ImprimeNFAjuste = imprimeNfAjuste,
                    ClienteRevenda = clienteRevenda.Value,
                    BaseICMRetASubs = paramEfetiva.BaseICMRetASubs,
                    ValorICMRetASubs = paramEfetiva.ValorICMRetASubs,
                    Processo = 'E'
                }, transacao);
                // Exit movement for TipoQtde "T", which ends the four-call sequence for this
                // resale unit.
                GeraMovimento(new GeraMovimentoRequest
                {
                    Request = request,
                    TransacaoEntrada = transacaoEntrada,
                    TransacaoSaida = transacaoSaida,
                    Departamento = departamento.ToInt(),
                    Opcao = 'S',
                    CalculaPisCofins = calculaPisCofinsS,
                    TipoQtde = "T",
                    QuantidadeMovto = (int)paramEfetiva.QuantidadeMovto,
                    ValorMovto = paramEfetiva.ValorMovto,
                    QuantidadeTerc = (int)(paramEfetiva.QuantidadeTerc ?? 0),
                    ImprimeNFAjuste = imprimeNfAjuste,
                    ClienteRevenda = clienteRevenda.Value,
                    BaseICMRetASubs = paramEfetiva.BaseICMRetASubs,
                    ValorICMRetASubs = paramEfetiva.ValorICMRetASubs,
                    Processo = 'E'
                }, transacao);
            }
        }

        /// <summary>
        /// Path used when the substitute code does not resolve. The substitute is inserted into the
        /// item table once, and then every origin resale unit is processed inside the caller's
        /// transaction.
        /// </summary>
        public void TrocaItemTabelas(RealizaSubstituicaoPecasRequest request, ParamEfetivaSubstituicaoModel paramEfetiva, IDbTransaction transacao)
        {
            // Runs before the loop so that EfetivaSubstituicaoPecas finds the substitute item
            // already inserted for each resale unit.
            InserePecaSubstituidaPecItemEstoque(request.ItemSubstituto, transacao);

            var revendas = moduloGerRevenda.ObterListaRevendasOrigem(request.Empresa, transacao);

            // When the parameter checkboxes were shown, the client's modal choices are replaced
            // with a default-constructed result. So on this path, EfetivaSubstituicaoPecas and
            // anything it calls read default flag values, not the user's.
            if (request.ResultModalSubstituicao.CheckBoxParametrosVisivel)
            {
                request.ResultModalSubstituicao = new ModalSubstituicaoPecasResult();
            }

            foreach (var r in revendas)
            {
                // request is shared and changed on each pass. After the loop, request.Revenda
                // holds the last origin unit.
                request.Revenda = r.Revenda.ToInt();

                EfetivaSubstituicaoPecas(request, paramEfetiva, transacao);
                if (request.ItemSubstituido.InformacaoItemRevenda != null)
                {
                    // Moves the initial stock and billing movement rows to the new item only when
                    // the replaced item has resale info.
                    TrocaItemTabela(request, "PEC_ESTOQUEINICIAL", "", 'S', transacao);
                    TrocaItemTabela(request, "FAT_MOVIMENTO_ITEM", "", 'S', transacao);
                }                
            }
        }

        /// <summary>
        /// Entry point of the substitution. It returns a status message and throws a
        /// BeltaroException ([Erro 2295]) after rolling back when any step inside a transaction
        /// fails. Returning "Substituição cancelada" means nothing was written.
        /// </summary>
        public string RealizaSubstituicaoPeca(RealizaSubstituicaoPecasRequest request)
        {
            // SubstItemExistente starts false and is set to true only on the branch where the
            // substitute resolves, which EfetivaSubstituicaoPecas receives through paramEfetiva.
            var paramEfetiva = new ParamEfetivaSubstituicaoModel
            {
                SubstItemExistente = false
            };
           
            // Read once with the request's incoming Revenda, before either loop changes
            // request.Revenda, so every resale unit uses the same setting.
            var imprimeNfAjuste = moduloGerRevenda.VerificaParametroImprimeNfAjusteInv(request.Empresa, request.Revenda);

            int? clienteRevenda;

            // Repeats the check made by RetornaInformacoesModalSubstituicaoPecas. Both methods
            // must branch the same way, or the modal data will not match the path taken.
            if (string.IsNullOrEmpty(RetornaItemEstoquePub(request.Empresa, request.ItemSubstituto.ItemEstoquePub)))
            {
                var transacao = DbContext.IniciaTransacao();

                try
                {
                    TrocaItemTabelas(request, paramEfetiva, transacao);

                    DbContext.CommitTransaction(transacao);
                }
                catch (Exception e)
                {
                    // Rollback comes first so that no partial substitution stays. The wrapped
                    // message then includes the full text of the original exception.
                    DbContext.RollbackTransaction(transacao);

                    throw new BeltaroException(string.Format("[Erro 2295] Erro durante o processo de substituição.\r\n[{0}]", e), null, (int?)BadRequestCodes.ErroGenerico);
                }
            }   
            else
            {
                // Demanda is forced to 2 before the cancel check, whatever the client sent.
                request.ResultModalSubstituicao.Demanda = 2;
                if (SubsCancelada(request))
                {
                    // Returns before any transaction is opened, so ReorganizaQuantidadesItens is
                    // also skipped.
                    return "Substituição cancelada";
                }

                var transacaoEntrada = request.ResultModalSubstituicao.TransacaoEntrada;
                var transacaoSaida = request.ResultModalSubstituicao.TransacaoSaida;

                // Mapping is checked only when the parameter is exactly 'S'. A null or any other
                // value skips it.
                if (imprimeNfAjuste.HasValue)
                {
                    if (imprimeNfAjuste == 'S')
                    {
                        VerificaMapeamento(request, transacaoEntrada, transacaoSaida);
                    }
                }

                // Looks up the PIS/COFINS flag of each transaction type once, outside the
                // transaction. If there is no row, or the value is null, the comparison gives
                // false.
                var calculaPisCofinsE = DbContext.ObterScalar<char?>(@"SELECT CALCULA_PIS_COFINS
                                FROM FAT_TIPO_TRANSACAO
                                WHERE TIPO_TRANSACAO = :TipoTransacao", new { TipoTransacao = transacaoEntrada }) == 'S';
                var calculaPisCofinsS = DbContext.ObterScalar<char?>(@"SELECT CALCULA_PIS_COFINS
                                FROM FAT_TIPO_TRANSACAO
                                WHERE TIPO_TRANSACAO = :TipoTransacao", new { TipoTransacao = transacaoSaida }) == 'S';

                paramEfetiva.SubstItemExistente = true;

                // One transaction covers all resale units, so a failure in any unit undoes every
                // unit's changes and movements.
                var transacao = DbContext.IniciaTransacao();

                try
                {
                    // The loop reassigns request.Revenda and the customer on each pass.
                    // EfetivaSubstituicaoPecas runs before GeraMovimentos because the movements
                    // read the quantities and values it leaves in paramEfetiva.
                    foreach (var revendaModel in moduloGerRevenda.RetornaInformacoesRevendas(request.Empresa))
                    {
                        request.Revenda = revendaModel.Revenda;

                        clienteRevenda = revendaModel.Cliente;

                        EfetivaSubstituicaoPecas(request, paramEfetiva, transacao);

                        GeraMovimentos(request, paramEfetiva, clienteRevenda, imprimeNfAjuste, calculaPisCofinsE, calculaPisCofinsS, transacao);

                    }
                    DbContext.CommitTransaction(transacao);
                }
                catch (Exception e)
                {
                    DbContext.RollbackTransaction(transacao);

                    throw new BeltaroException(string.Format("[Erro 2295] Erro durante o processo de substituição.\r\n[{0}]", e), null, (int?)BadRequestCodes.ErroGenerico);
                }
            }
            // Runs after the commit and outside any transaction, on both branches. If it fails,
            // the substitution itself is already saved.
            ReorganizaQuantidadesItens(request.Empresa, request.ItemSubstituto.ItemEstoquePub, request.ItemSubstituido.ItemEstoquePub, request.Usuario);
            
            return "Substituição realizada com sucesso!";
        }

        /// <summary>
        /// Only brand codes "CITR" and "PEUG" check their own parameter. Each needs the value "S"
        /// to return true, and every other brand returns false.
        /// </summary>
        public bool UtilizaSpeeder(RealizaSubstituicaoPecasRequest request)
        {
            var marcaRevenda = moduloGerRevenda.ObterMarca(request.Empresa, request.Revenda);
            if (marcaRevenda == "CITR")
            {
                return citParametroModulo.CitrUtilizaSpeeder(request.Empresa, request.Revenda) == "S";
            }
            else if (marcaRevenda == "PEUG")
            {
                return peuParametroModulo.PeugUtilizaSpeeder(request.Empresa, request.Revenda) == "S";
            }
            return false;
        }

        /// <summary>
        /// Prepares both item records and writes them, then updates the relation and substitute
        /// links. All writes share the given transaction, which defaults to null.
        /// </summary>
        public void InicializaSubstituicaoPecas(RealizaSubstituicaoPecasRequest request, ParamEfetivaSubstituicaoModel paramEfetiva, PecItemEstoqueCompletoModel infoItemSubstituidoParaUpdate, PecItemEstoqueCompletoModel infoItemSubstitutoParaUpdate, IDbTransaction transaction = null)
        {
            // Clears the per-unit movement values first so that nothing from a previous resale
            // unit is carried over when this is called in a loop.
            paramEfetiva.BaseICMRetASubs = 0;
            paramEfetiva.ValorICMRetASubs = null;

            paramEfetiva.ValorMovto = 0;
            paramEfetiva.QuantidadeMovto = 0;
            paramEfetiva.QuantidadeTerc = 0;

            // ICMS base and value come only from the first resale info entry. With an empty list,
            // the base stays 0 and the value stays null.
            if (request.ItemSubstituido.InformacaoItemRevenda.Any())
            {
                paramEfetiva.BaseICMRetASubs = request.ItemSubstituido.InformacaoItemRevenda[0].BaseIcmsRetido;
                paramEfetiva.ValorICMRetASubs = request.ItemSubstituido.InformacaoItemRevenda[0].ValIcmsRetido;
            }

            // Marks the replaced item with situation 'S' and points it at the substitute. It also
            // sets the tax codes the user picked in the combo boxes.
            infoItemSubstituidoParaUpdate.Situacao = 'S';
            infoItemSubstituidoParaUpdate.ItemEstoqueSubstituto = infoItemSubstitutoParaUpdate.ItemEstoque;
            infoItemSubstituidoParaUpdate.CodigoTributacaoS = request.ComboBoxCodigoTributacaoSaida;
            infoItemSubstituidoParaUpdate.CodigoTributacaoE = request.ComboBoxCodigoTributacaoEntrada;

            // Each modal flag equal to 1 keeps the substitute's own value. Any other value
            // overwrites it with the replaced item's value. For example, Descricao 1 keeps the new
            // description, while 0 or 2 copies the old one.
            if (request.ResultModalSubstituicao.DataCadastro != 1)
            {
                infoItemSubstitutoParaUpdate.DtaDoCadastro = infoItemSubstituidoParaUpdate.DtaDoCadastro;
            }

            if (request.ResultModalSubstituicao.Descricao != 1)
            {
                infoItemSubstitutoParaUpdate.DesItemEstoque = infoItemSubstituidoParaUpdate.DesItemEstoque;
            }

            if (request.ResultModalSubstituicao.Categoria != 1)
            {
                infoItemSubstitutoParaUpdate.Categoria = infoItemSubstituidoParaUpdate.Categoria;
            }

            if (request.ResultModalSubstituicao.Grupo != 1)
            {
                infoItemSubstitutoParaUpdate.Grupo = infoItemSubstituidoParaUpdate.Grupo;
            }

            // Marca is copied without any flag, so the substitute always takes the replaced item's
            // brand.
            infoItemSubstitutoParaUpdate.Marca = infoItemSubstituidoParaUpdate.Marca;

            // All five prices move together under one flag. They are never mixed between the two
            // items.
            if (request.ResultModalSubstituicao.Valores != 1)
            {
                infoItemSubstitutoParaUpdate.PrecoCusto = infoItemSubstituidoParaUpdate.PrecoCusto;
                infoItemSubstitutoParaUpdate.PrecoPublicoAtual = infoItemSubstituidoParaUpdate.PrecoPublicoAtual;
                infoItemSubstitutoParaUpdate.PrecoGarantia = infoItemSubstituidoParaUpdate.PrecoGarantia;
                infoItemSubstitutoParaUpdate.PrecoAlternativo = infoItemSubstituidoParaUpdate.PrecoAlternativo;
                infoItemSubstitutoParaUpdate.PrecoAVista = infoItemSubstituidoParaUpdate.PrecoAVista;
            }

            // With speeder in use, the substitute takes the replaced item's speeder code and the
            // replaced item is set to 'B'. Both changes happen before the two updates below, so
            // both are saved.
            if (UtilizaSpeeder(request))
            {
                var codigoSpeeder = request.ItemSubstituido.CodigoSpeeder;
                infoItemSubstitutoParaUpdate.CodigoSpeeder = codigoSpeeder;
                infoItemSubstituidoParaUpdate.CodigoSpeeder = 'B';
            }

            // Both records are written with their own public codes as keys, the substitute first.
            // Both are in the same transaction, so either both are saved or neither is.
            UpdatePecItemEstoque(infoItemSubstitutoParaUpdate, infoItemSubstitutoParaUpdate.ItemEstoquePub, transaction);
            UpdatePecItemEstoque(infoItemSubstituidoParaUpdate, infoItemSubstituidoParaUpdate.ItemEstoquePub, transaction);

            var atualizaRelacaoRequest = new AtualizaRelacaoRequest()
            {
                Empresa = request.Empresa,
                EmpresaSubstituto = request.ItemSubstituto.Empresa,
                ItemEstoqueSubstituido = request.ItemSubstituido.ItemEstoque,
                ItemEstoqueSubstituto = request.ItemSubstituto.ItemEstoque
            };
            // Relation update keyed by the request's company, the substitute's company and both
            // item codes.
            AtualizaRelacao(atualizaRelacaoRequest, transaction);

            var atualizaItemEstoqueSubstitutoRequest = new AtualizaItemEstoqueSubstitutoRequest()
            {
                EmpresaOriginal = request.ItemSubstituto.Empresa,
                ItemEstoqueSubstituto = request.ItemSubstituto.ItemEstoque,
                ItemEstoqueSubstitutoOriginal = request.ItemSubstituido.ItemEstoque
            };
            // Links the substitute's company and code to the replaced code as the original item.
            AtualizaItemEstoqueSubstituto(atualizaItemEstoqueSubstitutoRequest, transaction);
        }

        /// <summary>
        /// Makes each pair of resale attributes match between the two items. A flag equal to 0
        /// copies the replaced item's value into the substitute, and any other value copies the
        /// substitute's value into the replaced item. For example, UltimaEntrada 0 with old date X
        /// and new date Y leaves both with X.
        /// </summary>
        public void TrocaTabelas(RealizaSubstituicaoPecasRequest request, PecItemRevendaModel infoPecItemRevendaSubstituto, PecItemRevendaModel infoPecItemRevendaSubstituido, IDbTransaction transaction = null)
        {
            if (request.ResultModalSubstituicao.UltimaEntrada == 0)
            {
                infoPecItemRevendaSubstituto.DtaUltEntrada = infoPecItemRevendaSubstituido.DtaUltEntrada;
            }
            else
            {
                infoPecItemRevendaSubstituido.DtaUltEntrada = infoPecItemRevendaSubstituto.DtaUltEntrada;
            }

            if (request.ResultModalSubstituicao.UltimaCompra == 0)
            {
                infoPecItemRevendaSubstituto.DtaUltCompra = infoPecItemRevendaSubstituido.DtaUltCompra;
            }
            else
            {
                infoPecItemRevendaSubstituido.DtaUltCompra = infoPecItemRevendaSubstituto.DtaUltCompra;
            }

            if (request.ResultModalSubstituicao.UltimaSaida == 0)
            {
                infoPecItemRevendaSubstituto.DtaSaida = infoPecItemRevendaSubstituido.DtaSaida;
            }
            else
            {
                infoPecItemRevendaSubstituido.DtaSaida = infoPecItemRevendaSubstituto.DtaSaida;
            }

            if (request.ResultModalSubstituicao.PrimeiraEntrada == 0)
            {
                infoPecItemRevendaSubstituto.DtaPrimEntrada = infoPecItemRevendaSubstituido.DtaPrimEntrada;
            }
            else
            {
                infoPecItemRevendaSubstituido.DtaPrimEntrada = infoPecItemRevendaSubstituto.DtaPrimEntrada;
            }

            // ABC and XYZ classes move as one pair under the Classificacao flag.
            if (request.ResultModalSubstituicao.Classificacao == 0)
            {
                infoPecItemRevendaSubstituto.ClassAbc = infoPecItemRevendaSubstituido.ClassAbc;
                infoPecItemRevendaSubstituto.ClassXyz = infoPecItemRevendaSubstituido.ClassXyz;
            }
            else
            {
                infoPecItemRevendaSubstituido.ClassAbc = infoPecItemRevendaSubstituto.ClassAbc;
                infoPecItemRevendaSubstituido.ClassXyz = infoPecItemRevendaSubstituto.ClassXyz;
            }

            // All five storage location fields move together, so a location is never split between
            // the two items.
            if (request.ResultModalSubstituicao.Locacao == 0)
            {
                infoPecItemRevendaSubstituto.LocacaoZona = infoPecItemRevendaSubstituido.LocacaoZona;
                infoPecItemRevendaSubstituto.LocacaoRua = infoPecItemRevendaSubstituido.LocacaoRua;
                infoPecItemRevendaSubstituto.LocacaoEstante = infoPecItemRevendaSubstituido.LocacaoEstante;
                infoPecItemRevendaSubstituto.LocacaoPrateleira = infoPecItemRevendaSubstituido.LocacaoPrateleira;
                infoPecItemRevendaSubstituto.LocacaoNumero = infoPecItemRevendaSubstituido.LocacaoNumero;
            }
            else
            {
                infoPecItemRevendaSubstituido.LocacaoZona = infoPecItemRevendaSubstituto.LocacaoZona;
                infoPecItemRevendaSubstituido.LocacaoRua = infoPecItemRevendaSubstituto.LocacaoRua;
                infoPecItemRevendaSubstituido.LocacaoEstante = infoPecItemRevendaSubstituto.LocacaoEstante;
                infoPecItemRevendaSubstituido.LocacaoPrateleira = infoPecItemRevendaSubstituto.LocacaoPrateleira;
                infoPecItemRevendaSubstituido.LocacaoNumero = infoPecItemRevendaSubstituto.LocacaoNumero;
            }

            // Saves both resale records keyed by request.Empresa and the current request.Revenda,
            // so this is the resale unit that the caller's loop has just set.
            new PecItemRevendaModulo(this.DbContext).AlteraRegistroPecItemRevenda(infoPecItemRevendaSubstituido, new PecItemRevendaBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                ItemEstoque = request.ItemSubstituido.ItemEstoque,
            }, transaction);

            new PecItemRevendaModulo(this.DbContext).AlteraRegistroPecItemRevenda(infoPecItemRevendaSubstituto, new PecItemRevendaBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                ItemEstoque = request.ItemSubstituto.ItemEstoque,
            }, transaction);
            
            
            // Moves item references in these tables to the new item. The fourth argument is 'S'
            // for most tables and 'N' only for OFI_RECALL and VEI_ACESSORIO.
            TrocaItemTabela(request, "OFI_PECA_SOLICITADA", "", 'S', transaction);
            TrocaItemTabela(request, "OFI_PECA_PENDENTE", "", 'S', transaction);
            
            TrocaItemTabela(request, "PEC_PECA_BALCAO", "", 'S', transaction);
            // This table name is passed as the OFI_PECA_OS member, unlike the string literals
            // around it.
            TrocaItemTabela(request, OFI_PECA_OS, "", 'S', transaction);      
            
            TrocaItemTabela(request, "OFI_RECALL", "", 'N', transaction);
            TrocaItemTabela(request, "VEI_ACESSORIO", "", 'N', transaction);
            TrocaItemTabela(request, "PEC_VENDA_PERDIDA", "", 'S', transaction);

            //GMC
            TrocaItemTabela(request, "GMC_SG_SOLICITACAO", "", 'S', transaction);
            // Two more GMC solicitation tables, handled with the same arguments as
            // GMC_SG_SOLICITACAO.
            TrocaItemTabela(request, "GMC_GWM_SG_SOLICITACAO", "", 'S', transaction);
            TrocaItemTabela(request, "GMC_GWM_SG_ITEM", "", 'S', transaction);

            // Weekly demand and accessory demand tables get the same replacement.
            TrocaItemTabela(request, "TOY_DEMANDA_SEMANA", "", 'S', transaction);
            TrocaItemTabela(request, "TOY_DEMANDA_ACESSORIOS", "", 'S', transaction);

            // Revisão
            TrocaItemTabela(request, "OFI_CONTRATO_REVISAO_PECA", "", 'S', transaction);
            
            // Tables where the item is part of a key with CampoChave go through TrocaItemPKTabela.
            // SomarCampos lists the quantity columns passed along, and NumSomarCampos must equal
            // the array length: 1 here.
            var trocaItemPKTabelaParameters = new TrocaItemPKTabelaParameters();
            trocaItemPKTabelaParameters.InfoSubstituicaoPeca = request;
            trocaItemPKTabelaParameters.Tabela = "PEC_PECAS_KIT";
            trocaItemPKTabelaParameters.NomeCampoItem = null;
            trocaItemPKTabelaParameters.CampoChave = "KIT";
            trocaItemPKTabelaParameters.UsaRevenda = 'N';
            trocaItemPKTabelaParameters.SomarCampos = new[] { "QUANTIDADE" };
            trocaItemPKTabelaParameters.NumSomarCampos = 1;
            TrocaItemPKTabela(trocaItemPKTabelaParameters, transaction);

            // A new parameter object is built for each table so that no setting from the previous
            // table is carried over.
            trocaItemPKTabelaParameters = new TrocaItemPKTabelaParameters();
            trocaItemPKTabelaParameters.InfoSubstituicaoPeca = request;
            trocaItemPKTabelaParameters.Tabela = "OFI_PECA_SERVICO";
            trocaItemPKTabelaParameters.NomeCampoItem = null;
            trocaItemPKTabelaParameters.CampoChave = "SERVICO";
            trocaItemPKTabelaParameters.UsaRevenda = 'N';
            trocaItemPKTabelaParameters.SomarCampos = new[] { "QUANTIDADE" };
            trocaItemPKTabelaParameters.NumSomarCampos = 1;
            TrocaItemPKTabela(trocaItemPKTabelaParameters, transaction);

            trocaItemPKTabelaParameters = new TrocaItemPKTabelaParameters();
            trocaItemPKTabelaParameters.InfoSubstituicaoPeca = request;
            trocaItemPKTabelaParameters.Tabela = "PEC_PECA_ORDEM_COMPRA";
            trocaItemPKTabelaParameters.NomeCampoItem = null;
            trocaItemPKTabelaParameters.CampoChave = "ORDEM_COMPRA";
            // Purchase orders and order items set UsaRevenda to 'S', while kits and services set
            // it to 'N'. The two order tables have two and four quantity columns.
            trocaItemPKTabelaParameters.UsaRevenda = 'S';
            trocaItemPKTabelaParameters.SomarCampos = new[] { "QUANTIDADE", "QTDE_INFORMADA" };
            trocaItemPKTabelaParameters.NumSomarCampos = 2;
            TrocaItemPKTabela(trocaItemPKTabelaParameters, transaction);

            trocaItemPKTabelaParameters = new TrocaItemPKTabelaParameters();
            trocaItemPKTabelaParameters.InfoSubstituicaoPeca = request;
            trocaItemPKTabelaParameters.Tabela = "PEC_ITEM_PEDIDO";
            trocaItemPKTabelaParameters.NomeCampoItem = null;
            trocaItemPKTabelaParameters.CampoChave = "PEDIDO";
            trocaItemPKTabelaParameters.UsaRevenda = 'S';
            // Four quantity columns, so NumSomarCampos is 4. Adding a column here also means
            // changing the count.
            trocaItemPKTabelaParameters.SomarCampos = new[] { "QTDE_PEDIDA", "QTDE_BAIXADA", "QTDE_VINCULADA", "QTDE_BO_TRANSPORTE" };
            trocaItemPKTabelaParameters.NumSomarCampos = 4;
            TrocaItemPKTabela(trocaItemPKTabelaParameters, transaction);
        }
    }
}
