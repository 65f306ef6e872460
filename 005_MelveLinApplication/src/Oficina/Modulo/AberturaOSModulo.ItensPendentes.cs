/*
 * Allocates pending requested workshop parts to a service order or budget, and holds helpers for
 * service-order opening rules: mileage validation, whether a vehicle invoice is issued, a promised
 * date and a condition-label code. AlocarItensPendentes reads the pending items, the order number
 * and the default mechanic, then runs every stock move and insertion inside one database
 * transaction. It builds one message per item. AlocarItensPendentesNoOrcamentoOs chooses between
 * adding the part to the existing order and reserving it on the budget. The invoice rules read
 * flag values from a caller-supplied parameter dictionary, splitting first by person type and then
 * by taxpayer status.
 */
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.Extensions.Caching.Distributed;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net.Http;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        /// <summary>
        /// Returns one line per pending item, joined with newlines. All item work shares
        /// dbTransaction, so any exception rolls back every item processed so far and is rethrown.
        /// </summary>
        public string AlocarItensPendentes(OfiPecaSolicitadaBaseModel model)
        {
            var mensagem = new List<string>();
            var listaPecasPendentes = moduloOfiPecaSolicitada.ObterListaPecaSolicitado(model);
            var numeroOs = new OrdemServicoModulo().ObterNroOs(model.Empresa, model.Revenda, model.Contato);
            var mecanico = moduloOfiParametro.ObterMecanicoPadraoAutoshop(model.Empresa, model.Revenda, model.Usuario);

            var dbTransaction = DbContext.BeginTrasaction();
            var pecaEstoqueModulo = new PecItemEstoqueModulo(DbContext);
            var movimentaItemModulo = new MovimentaItemModulo(DbContext);

            var response = ofiAtendimentoModulo.ObterManutencaoAtendimento(model.Empresa, model.Revenda, model.Contato);
            // Only attendances in situation 6 or 1 may receive parts; any other situation throws
            // with its description.
            if (response.Situacao != 6 && response.Situacao != 1)
            {
                throw new ExceptionManager.BeltaroParametrosRequestInvalidos($"Só é possivel alocar itens nos atendimentos com as situações [ORÇADO e ORDEM DE SERVIÇO], atendimento com a situação [{response.DescricaoSituacao}]");
            }

            try
            {
                foreach (var item in listaPecasPendentes)
                {
                    // qtdPendente starts at the full requested quantity and is lowered by
                    // reference in the helper only when the part comes back in situation 2; the
                    // cast drops any fractional part.
                    var qtdPendente = (int)item.Quantidade!;

                    var estoqueAlocado = true;
                    double disponivel = 0;
                    // For an item tied to a transfer, the full quantity is moved from DISPONIVEL
                    // to OFICINA first. If the returned available amount is below the request, the
                    // item is neither allocated nor mirrored, because a transferred item is
                    // allocated only in full.
                    if (item.IdTransferencia != 0)
                    {
                        disponivel = movimentaItemModulo.MovimentaItem(item.Empresa, item.Revenda, item.ItemEstoque!.Value, "DISPONIVEL", "OFICINA", (double)item.Quantidade.GetValueOrDefault(), dataProcessamento: null, transacaoEmUso: dbTransaction);

                        if (disponivel < (double)item.Quantidade!)
                        {
                            estoqueAlocado = false;
                        }
                    }

                    if (estoqueAlocado)
                    {
                        AlocarItensPendentesNoOrcamentoOs(model, item, numeroOs, mecanico, ref qtdPendente, movimentaItemModulo, dbTransaction);

                        // After each allocation, the solicitation is mirrored into the
                        // attendance's budget when a budget number exists, in the same
                        // transaction.
                        if (response.NroOrcamento.HasValue)
                        {
                            ofiOrcamentoModulo.EspelhaSolicitacaoParaOrcamento(item.Empresa, item.Revenda, item.Contato, response.NroOrcamento.Value, dbTransaction);
                        }
                    }

                    var msg = "Item Estoque " + pecaEstoqueModulo.ObtemItemEstoquePub(item.Empresa, item.ItemEstoque!.Value, dbTransaction);
                    // Message selection: a failed transfer reports the available amount and the
                    // untouched full quantity. A partial allocation reports the remainder, e.g.
                    // requested 5, part returned with quantity 3 gives "quantidade pendente 2".
                    // Zero remaining reports success.
                    if (!estoqueAlocado)
                    {
                        msg += $" com pedido de transferência só é possível alocar com a quantidade total, quantidade disponível {disponivel} quantidade pendente {qtdPendente}";
                    }
                    else if (qtdPendente > 0)
                    {
                        msg += $" com quantidade pendente {qtdPendente}";
                    }
                    else
                    {
                        msg += $" alocado com sucesso!";
                    }

                    mensagem.Add(msg);
                }

                // With an open service order, budget part situations are refreshed once after all
                // items and before commit.
                if (numeroOs != null)
                {
                    new OfiPecaOrcamentoModulo(DbContext).AtualizaSituacaoPecasOrcamentoAberturaOS(model.Empresa, model.Revenda, model.Contato, dbTransaction);
                }


                DbContext.CommitTransaction(dbTransaction);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(dbTransaction);
                throw;
            }

            return string.Join(Environment.NewLine, mensagem);
        }

        /// <summary>
        /// Chooses where the item goes: with an order number it is inserted as an order part,
        /// otherwise it is reserved on the budget. In both paths qtdPendente drops by the returned
        /// part's quantity only when that part's situation is 2.
        /// </summary>
        private void AlocarItensPendentesNoOrcamentoOs(OfiPecaSolicitadaBaseModel model, OfiPecaSolicitadaModel item, int? numeroOs, int? mecanico, ref int qtdPendente, MovimentaItemModulo movimentaItemModulo, DbTransaction? dbTransaction = null)
        {
            if (numeroOs != null)
            {
                var dadosIdentificacao = new DadosIdentificacaoPecaModel()
                {
                    CodigoOrigem = 28,
                    ContadorItem = item.NroLancamento,
                    Contato = item.Contato,
                    Empresa = item.Empresa,
                    ItemEstoque = item.ItemEstoque.GetValueOrDefault(),
                    Revenda = item.Revenda,
                    Usuario = model.Usuario
                };

                var selPecaPai = selPecaPaiSelectionModulo.SelecionaItemFromAtendimentoAutoShop(dadosIdentificacao, item.NroSolicitacao, dbTransaction);
                // Uses the item's own mechanic unless it is null or 0, in which case the default
                // mechanic read by the caller is used.
                selPecaPai.Mecanico = (item.Mecanico.GetValueOrDefault(0) == 0) ? mecanico : item.Mecanico;

                var ordemServicoModulo = new OrdemServicoModulo(DbContext);
                var peca = ordemServicoModulo.IncluiPeca(item, selPecaPai, numeroOs.Value, dbTransaction, true);

                if (peca.Situacao.GetValueOrDefault() == 2)
                {
                    qtdPendente = (int)(qtdPendente - (int)((OfiPecaSolicitadaModel)peca).Quantidade);
                }
            }
            else
            {
                var peca = ReservaPecaOrcada(item, movimentaItemModulo, dbTransaction);

                if (peca.Situacao.GetValueOrDefault() == 2)
                {
                    qtdPendente = (int)(qtdPendente - (int)((OfiPecaSolicitadaModel)peca).Quantidade);
                }
            }
        }

        /// <summary>
        /// Returns an error message when mileage is missing, and an empty string when the value is
        /// accepted.
        /// </summary>
        public string CheckCampoKMGerarOS(string kilometragem)
        {
            // The literal text "null" is treated as missing alongside null and empty input.
            if (string.IsNullOrEmpty(kilometragem) || kilometragem == "null")
            {
                return "O campo KM deve ser preenchido, devido a Revenda utilizar a Nova Agend@ Ford.";
            }
            else if (decimal.TryParse(kilometragem, out decimal result) && result <= 0)
            {
                return "O campo KM deve ser preenchido, devido a Revenda utilizar a Nova Agend@ Ford.";
            }
            return "";
        }

        /// <summary>
        /// Starts from the caller's flag and overrides it to "N" only when NAOGERA_NFVEICOS_INTERNA
        /// is "S". The indexer requires that key to be present in the dictionary.
        /// </summary>
        public string VerificaSeGeraNFVeiculoOS(
            int empresa,
            int revenda,
            long contato,
            string geraNFVeiculoOS,
            IDictionary<string, object> dictionaryParametroOfi)
        {
            var geraNFVeiculoFinal = geraNFVeiculoOS;

            if ((dictionaryParametroOfi["NAOGERA_NFVEICOS_INTERNA"]?.ToString() == "S"))
            {
                var listaSolicitacoes = new OfiSolicitacaoModulo().ObterListaOfiSolicitacao(empresa, revenda, contato, null, true);

                // The override needs exactly one solicitation; with zero or several, the incoming
                // flag is returned unchanged.
                if (listaSolicitacoes != null && listaSolicitacoes.Count == 1)
                {
                    if (listaSolicitacoes.Any(item => item.TipoServicoOs == 'I' && ((int?)item.TipoServicoOs) == 73))
                    {
                        geraNFVeiculoFinal = "N";
                    }
                }
            }

            return geraNFVeiculoFinal;
        }

        /// <summary>
        /// Legal-entity clients ('J') take the PJ rules; every other Fisjur value takes the
        /// individual rules. The result is "N", or the configured IMP_NF_VEICULOS_OS value when
        /// both it and NF_VEICULOS_OS_ENTRADA_PF are set and the latter is not "N".
        /// </summary>
        public string ValidaGeraNFVeiculoOS(
            FatClienteSimplificado dtsCliente,
            IDictionary<string, object> dictionaryParametroOfi,
            bool PJContribuinte)
        {
            var geraNFVeiculoOS = string.Empty;

            if (dtsCliente.Fisjur == 'J')
            {
                geraNFVeiculoOS = ValidaGeraNfVeiculoOsClienteJuridico(dictionaryParametroOfi, PJContribuinte);
            }
            else
            {
                if (string.IsNullOrEmpty(dictionaryParametroOfi["IMP_NF_VEICULOS_OS"]?.ToString()))
                {
                    geraNFVeiculoOS = "N";
                }
                else
                {
                    var nfveiculodispo = dictionaryParametroOfi["NF_VEICULOS_OS_ENTRADA_PF"]?.ToString();

                    if (string.IsNullOrEmpty(nfveiculodispo) || (nfveiculodispo == "N"))
                    {
                        geraNFVeiculoOS = "N";
                    }
                    else
                    {
                        geraNFVeiculoOS = dictionaryParametroOfi["IMP_NF_VEICULOS_OS"]!.ToString()!;
                    }
                }
            }

            return geraNFVeiculoOS;
        }

        /// <summary>
        /// Non-taxpayer legal entities mirror the individual rule using the _PJ keys. Taxpayers
        /// take a separate rule.
        /// </summary>
        private static string ValidaGeraNfVeiculoOsClienteJuridico(IDictionary<string, object> dictionaryParametroOfi, bool PJContribuinte)
        {
            string geraNFVeiculoOS;

            if (PJContribuinte)
            {
                geraNFVeiculoOS = ValidaGeraNfVeiculoOsPjContribuinte(dictionaryParametroOfi);
            }
            else
            {
                if (string.IsNullOrEmpty(dictionaryParametroOfi["IMP_NF_VEICULOS_OS_PJ"]?.ToString()))
                {
                    geraNFVeiculoOS = "N";
                }
                else
                {
                    var nfveiculodispo = dictionaryParametroOfi["NF_VEICULOS_OS_ENTRADA_PJ"]?.ToString();

                    if (string.IsNullOrEmpty(nfveiculodispo) || (nfveiculodispo == "N"))
                    {
                        geraNFVeiculoOS = "N";
                    }
                    else
                    {
                        geraNFVeiculoOS = dictionaryParametroOfi["IMP_NF_VEICULOS_OS_PJ"]!.ToString()!;
                    }
                }
            }

            return geraNFVeiculoOS;
        }

        /// <summary>
        /// An explicit "N" in NAOGERA_NFEVEICOS_PJ_CONTRIB yields "C". Otherwise the result is "O"
        /// only when IMP_NF_VEICULOS_OS_PJ is "O", and "N" for any other or missing value.
        /// </summary>
        private static string ValidaGeraNfVeiculoOsPjContribuinte(IDictionary<string, object> dictionaryParametroOfi)
        {
            string geraNFVeiculoOS;
            if (dictionaryParametroOfi["NAOGERA_NFEVEICOS_PJ_CONTRIB"]?.ToString() == "N")
            {
                geraNFVeiculoOS = "C";
            }
            else
            {
                string impNFVeiculoOSPJ = dictionaryParametroOfi["IMP_NF_VEICULOS_OS_PJ"]?.ToString()!;

                if (impNFVeiculoOSPJ == "O")
                {
                    geraNFVeiculoOS = impNFVeiculoOSPJ;
                }
                else
                {
                    geraNFVeiculoOS = "N";
                }
            }

            return geraNFVeiculoOS;
        }

        /// <summary>
        /// Treats prioridade as a DayOfWeek index (0 = Sunday) and returns the next date on that
        /// weekday, keeping the current time of day. Example: on Friday (5) with prioridade 2, 7 -
        /// 5 + 2 = 4 days later is Tuesday. A prioridade equal to today returns today.
        /// </summary>
        public DateTime BuscaDataPrometida(int prioridade)
        {
            DateTime dataAtual = DateTime.Now;
            int diaSemanaAtual = (int)dataAtual.DayOfWeek;
            int prioridadeInt = prioridade;
            int diasParaMais = 0;

            // Targets earlier in the week wrap into next week. Values above 6 are not bounded and
            // push the date past one week.
            if (prioridadeInt < diaSemanaAtual)
            {
                diasParaMais = (7 - diaSemanaAtual) + prioridadeInt;
            }
            else
            {
                diasParaMais = prioridadeInt - diaSemanaAtual;
            }

            return dataAtual.AddDays(diasParaMais);
        }

        /// <summary>
        /// Maps the exact labels Ótimo, Bom and Péssimo to O, B and P; any other text, including a
        /// different case or missing accents, gives an empty string.
        /// </summary>
        private string RetornaSituacao(AcessoriosVeiculosModel request)
        {
            switch (request.Situacao)
            {
                case "Ótimo":
                    return "O";
                case "Bom":
                    return "B";
                case "Péssimo":
                    return "P";
            }

            return "";
        }
    }
}
