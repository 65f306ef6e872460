using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Editing the items of the counter service (discounts, item edition and removal) and the checks the service screen
    /// makes when it opens.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// The checks made when the service screen opens: a cancelled service is refused (412) and a service opened by
        /// another user cannot be worked on.
        /// </summary>
        public void VerificaFuncoesAoAbrirAtendimento(DadosIdentificacaoAtendimentoModel model)
        {
            selPecaPai.VerificaSeAtendimentoFoiCancelado(model.Empresa, model.Revenda, model.Contato, true);
            VerificaAtendimentoDeOutroUsuario(model.Empresa, model.Revenda, model.Contato, model.Usuario);
        }

        /// <summary>
        /// The item of the service (stock item and line ContadorItem) loaded for edition in the parts selection, with the
        /// user's permissions, valuation and discount details. Unless somenteConsulta, a service cancelled or already at
        /// the cashier is refused.
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel PreparaEdicaoItem(DadosIdentificacaoPecaModel itemParaEdicao, bool somenteConsulta)
        {
            if (!somenteConsulta)
            {
                selPecaPai.VerificaSeAtendimentoFoiCancelado(itemParaEdicao.Empresa, itemParaEdicao.Revenda, itemParaEdicao.Contato, true);
                selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(itemParaEdicao.Empresa, itemParaEdicao.Revenda, itemParaEdicao.Contato, false);
            }

            VerificaItemDoAtendimento(itemParaEdicao.Empresa, itemParaEdicao.Revenda, itemParaEdicao.Contato, itemParaEdicao.ItemEstoque, itemParaEdicao.ContadorItem);

            return selPecaPai.SelecionaItemFromAtendimentoBalcao(itemParaEdicao);
        }

        /// <summary>
        /// Takes the discount off one item: the item goes back to quantity x unit price, and the totals of the service are
        /// brought up to date.
        /// </summary>
        public void RemoveDescontoItem(DadosIdentificacaoPecaModel itemParaEdicao)
        {
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(itemParaEdicao.Empresa, itemParaEdicao.Revenda, itemParaEdicao.Contato, false);

            PecPecaBalcaoModel item = VerificaItemDoAtendimento(itemParaEdicao.Empresa, itemParaEdicao.Revenda, itemParaEdicao.Contato, itemParaEdicao.ItemEstoque, itemParaEdicao.ContadorItem);

            GravaDescontoItem(item, 0);
            Totaliza(item.Empresa, item.Revenda, item.AtendeBalcao);
        }

        /// <summary>
        /// Gives every item of the service the same discount percentage over its gross value (quantity x unit price).
        /// Returns the discount percentage the service ends with.
        /// </summary>
        public double DescontoGlobalPercentual(DadosIdentificacaoAtendimentoModel atendimento, double valorDesconto)
        {
            if (valorDesconto < 0 || valorDesconto >= 100)
            {
                throw new BeltaroException("Percentual de desconto deve ser maior ou igual a 0 e menor que 100.", "", null, CodigoStatusWarning);
            }

            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(atendimento.Empresa, atendimento.Revenda, atendimento.Contato, false);

            decimal percentual = Convert.ToDecimal(valorDesconto);
            foreach (PecPecaBalcaoModel item in GetPecasSelecionadas(atendimento.Empresa, atendimento.Revenda, atendimento.Contato))
            {
                GravaDescontoItem(item, percentual);
            }

            Totaliza(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);
            return RetornaValorRentabilidadeETotal(atendimento.Empresa, atendimento.Revenda, atendimento.Contato).PercentualDescontoBruto;
        }

        /// <summary>
        /// A discount given as an amount for the whole service: turned into the percentage it is of the items' gross
        /// value and given to every item as DescontoGlobalPercentual does. Returns the discount percentage the service
        /// ends with.
        /// </summary>
        public double DescontoGlobalPorValor(DadosIdentificacaoAtendimentoModel atendimento, double valorDesconto)
        {
            List<PecPecaBalcaoModel> itens = GetPecasSelecionadas(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);
            decimal valorBruto = itens.Sum(x => x.Quantidade * x.ValUnitario);
            if (valorBruto <= 0)
            {
                throw new BeltaroException("Atendimento sem valor para aplicar o desconto.", "", null, CodigoStatusWarning);
            }

            if (valorDesconto < 0 || Convert.ToDecimal(valorDesconto) >= valorBruto)
            {
                throw new BeltaroException("Valor do desconto deve ser maior ou igual a 0 e menor que o valor do atendimento.", "", null, CodigoStatusWarning);
            }

            double percentual = Convert.ToDouble(Convert.ToDecimal(valorDesconto) * 100 / valorBruto);
            return DescontoGlobalPercentual(atendimento, percentual);
        }

        /// <summary>
        /// Writes the discount percentage of an item: discount = gross value x percentage (two places), total = gross
        /// value less the discount.
        /// </summary>
        private void GravaDescontoItem(PecPecaBalcaoModel item, decimal percentual)
        {
            decimal valorBruto = Math.Round(item.Quantidade * item.ValUnitario, 2);
            item.ValDesconto = Math.Round(valorBruto * percentual / 100, 2);
            item.PerDesconto = percentual;
            item.ValTotal = valorBruto - item.ValDesconto;

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET VAL_DESCONTO = :ValDesconto,
                                        PER_DESCONTO = :PerDesconto,
                                        VAL_TOTAL = :ValTotal
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ATENDE_BALCAO = :AtendeBalcao
                                    AND ITEM_ESTOQUE = :ItemEstoque
                                    AND ORDEM = :Ordem";

            DbContext.Execute(sql, new { item.ValDesconto, item.PerDesconto, item.ValTotal, item.Empresa, item.Revenda, item.AtendeBalcao, item.ItemEstoque, item.Ordem });
        }

        /// <summary>
        /// Refuses (412) taking the item out of the service when the service belongs to another user, is at the cashier,
        /// was cancelled, or the item is on a printed romaneio or dispatched. origem, when given, is the screen it comes
        /// from, else the model's.
        /// </summary>
        public void TestaCondicoesParaRemocao(DadosIdentificacaoPecaModel dadosDoItem, int? origem)
        {
            VerificaAtendimentoDeOutroUsuario(dadosDoItem.Empresa, dadosDoItem.Revenda, dadosDoItem.Contato, dadosDoItem.Usuario);
            ItemPodeSerExcluido(dadosDoItem.Empresa, dadosDoItem.Revenda, dadosDoItem.Contato, dadosDoItem.Usuario, dadosDoItem.ItemEstoque,
                                dadosDoItem.ContadorItem, origem ?? dadosDoItem.CodigoOrigem);
        }

        /// <summary>
        /// The fields of the return screen shown for the service: all of them only when its transaction is a return
        /// (subtype D).
        /// </summary>
        public IDictionary<string, bool> ObtemCamposAtendimentoDevolucao(DadosIdentificacaoAtendimentoModel atendimento)
        {
            bool devolucao = TransacaoDeDevolucao(atendimento.Empresa, atendimento.Revenda, atendimento.Contato);

            return new Dictionary<string, bool>
            {
                { "Devolucao", devolucao },
                { "AbaImpostosDaDevolucao", devolucao },
                { "RefereNotaFiscalCancelada", devolucao }
            };
        }

        /// <summary>
        /// The state of the service's buttons for the user, who takes the service over (OFI_ATENDIMENTO.USUARIO) when it
        /// is still open and has not gone to the cashier or to dispatch.
        /// </summary>
        public AbaAtendimentoStatusModel VerificaBotoesEAssumeAtendimento(DadosIdentificacaoAtendimentoModel atendimentoModel)
        {
            int empresa = atendimentoModel.Empresa;
            int revenda = atendimentoModel.Revenda;
            long contato = atendimentoModel.Contato;

            bool cancelado = selPecaPai.VerificaSeAtendimentoFoiCancelado(empresa, revenda, contato, false) != 0;
            bool frenteDeCaixa = selPecaPai.VerificaSeJaFoiEnviadoParaFatFrenteCaixa(empresa, revenda, contato, true);
            bool expedicao = selPecaPai.VerificaSeJaFoiEnviadoParaExpedicao(empresa, revenda, contato, true);
            bool editavel = !cancelado && !frenteDeCaixa && !expedicao;

            if (editavel)
            {
                const string sql = @"UPDATE OFI_ATENDIMENTO
                                        SET USUARIO = :usuario
                                      WHERE EMPRESA = :empresa
                                        AND REVENDA = :revenda
                                        AND CONTATO = :contato";

                DbContext.Execute(sql, new { empresa, revenda, contato, usuario = atendimentoModel.Usuario });
            }

            string mensagem = cancelado ? "Atendimento cancelado."
                            : frenteDeCaixa ? "Atendimento já enviado para o caixa."
                            : expedicao ? "Atendimento já enviado para a expedição."
                            : null;

            return new AbaAtendimentoStatusModel
            {
                StatusBotaoCancelar = new StatusBotaoModel { BotaoVisivel = true, BotaoHabilitado = !cancelado && !frenteDeCaixa, Mensagem = mensagem },
                StatusBotoesAtendimento = new StatusBotaoModel { BotaoVisivel = true, BotaoHabilitado = editavel, Mensagem = mensagem },
                StatusBotaOrcamento = new StatusBotaoModel { BotaoVisivel = true, BotaoHabilitado = !cancelado, Mensagem = mensagem },
                StatusBotaComprometer = new StatusBotaoModel { BotaoVisivel = true, BotaoHabilitado = editavel, Mensagem = mensagem },
                StatusMenuPrioridadeItem = new StatusBotaoModel { BotaoVisivel = true, BotaoHabilitado = editavel, Mensagem = mensagem },
                AtendimentoFoiParaFrenteDeCaixa = frenteDeCaixa,
                AtendimentoFoiParaExpedicao = expedicao,
                PermissoesUsuario = new SelPecaPaiModulo().VerificaFuncoes(atendimentoModel.Usuario)
            };
        }

        /// <summary>
        /// Asks the user's manager (GER_USUARIO.GERENTE) to review the service, by internal mail.
        /// </summary>
        public void GravaMensagem(DadosIdentificacaoAtendimentoModel item)
        {
            int? gerente = UsuariosModulo.BuscaGerenteUsuario(item.Usuario);
            if (!gerente.HasValue)
            {
                throw new BeltaroException($"Usuário [{item.Usuario}] não possui gerente cadastrado.", "", null, CodigoStatusWarning);
            }

            GerMensagemCorreioInterno.GravaMensagem(item.Usuario, gerente.Value, "Avaliação de atendimento",
                $"Solicitada avaliação do atendimento de balcão [{item.Contato}] da empresa [{item.Empresa}] revenda [{item.Revenda}].");
        }

        /// <summary>
        /// Records, for the user's manager (GER_USUARIO.GERENTE), the request of approval of function 709 (releasing items
        /// with a purchase providence, ObservacaoIdaFuncoesEnum) on the service, unless one is already pending or approved.
        /// </summary>
        public void SolicitaAutorizacaoParaDescomprometerItens(int empresa, int revenda, long contato, int usuario)
        {
            int? gerente = UsuariosModulo.BuscaGerenteUsuario(usuario);
            if (!gerente.HasValue)
            {
                throw new BeltaroException($"Usuário [{usuario}] não possui gerente cadastrado.", "", null, CodigoStatusWarning);
            }

            const ObservacaoIdaFuncoesEnum funcao = ObservacaoIdaFuncoesEnum.DescomprometerItemComProvidenciaDeCompra;
            GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(empresa, revenda, contato, usuario, (int)funcao, false, gerente.Value,
                -1, 'P', 0, 0, 0, 0, funcao.ObterDescricao(), false, null, null, null);
        }

        /// <summary>
        /// The REINF payment codes of the service's client to choose from: indice 0 the IR codes, else the PCC ones.
        /// </summary>
        public SelRegistro SelRegistroPedeCodigoPagamentoReinf(int empresa, int revenda, long contato, int indice)
        {
            return new FatCodigoPagtoReinfModulo().SelRegistroCodigosPagtoReinf(new SelRegistroCodigoPagtoReinf
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                Tipo = indice == 0 ? "IR" : "PCC"
            });
        }

        /// <summary>
        /// Purchase reasons (GER_MOTIVO type '3') the confirmation asks for; AbreMotivoCompra when there are any.
        /// </summary>
        public MotivoCompraModel InformaMotivo(int empresa, int revenda)
        {
            const string sql = @"SELECT MOTIVO Codigo,
                                        DES_MOTIVO Descricao
                                   FROM GER_MOTIVO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND TIPO_MOTIVO = '3'
                                  ORDER BY MOTIVO";

            List<SelecaoModel> motivos = DbContext.ObterLista<SelecaoModel>(sql, new { empresa, revenda });

            return new MotivoCompraModel
            {
                AbreMotivoCompra = motivos.Any(),
                SelecaoModel = motivos
            };
        }

        /// <summary>
        /// The other open counter services (origin P, situation 0) of the service's client, to merge into this one.
        /// </summary>
        public SelRegistro SelRegistroContatosDoCliente(int empresa, int revenda, long contato)
        {
            int cliente = BuscaCodigoClientePeloContato(empresa, revenda, contato);

            string sql = $@"SELECT OA.CONTATO, OA.DTA_AGENDAMENTO, GU.NOME
                              FROM OFI_ATENDIMENTO OA
                              LEFT JOIN GER_USUARIO GU ON (GU.USUARIO = OA.USUARIO)
                             WHERE OA.EMPRESA = {empresa}
                               AND OA.REVENDA = {revenda}
                               AND OA.CLIENTE_FATURAMENTO = {cliente}
                               AND OA.CONTATO <> {contato}
                               AND OA.ORIGEM = 'P'
                               AND OA.SITUACAO = '0'
                             ORDER BY OA.CONTATO";

            var selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Contato";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = sql;
            selRegistro.Colunas = new string[] { "Contato", "Data", "Usuário" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = true;
            selRegistro.fSelecionados = "";
            selRegistro.execute();
            return selRegistro;
        }
    }
}
