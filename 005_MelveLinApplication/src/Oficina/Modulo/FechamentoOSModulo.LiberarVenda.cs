/*
 * Decides whether a service order can be closed with the parts and labour discounts that were
 * asked for, and supplies the tax helpers that closing uses. ObterDescontos turns the requested
 * values or percentages into a ValoresDescontoModel, the same type LiberarVendaPecas and
 * LiberarVendaServicos receive. Each of those two walks the order's items and asks the approval
 * module about every discount over a limit. Items still needing approval go into the caller's
 * itensParaAprovacao list. Both then call LiberarVendaParaUsuarioComPermissao, which can reopen a
 * blocked sale for a user who holds the function permission and records that approval. The rest
 * computes the ICMS rate, PCC/ISSQN/IR withholding decisions, the withheld ISS value and a KM
 * check, using module fields shared across the partial class.
 */
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using System;
using System.Data.Common;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Pecas;
using MelveLin.DTO.Interfaces;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral;
using MelveLin.Seguranca;
using MelveLin.Faturamento.Modulo;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class FechamentoOSModulo : BaseModulo
    {
        #region Regras de Desconto

        /// <summary>
        /// Returns true when the parts discounts let the sale go on. Parts that need approval are
        /// appended to itensParaAprovacao and make the result false. A request that is already
        /// waiting, an unknown stock item or an unanswered group-limit question throws instead of
        /// returning.
        /// </summary>
        private bool LiberarVendaPecas(GravarItensModel request, ValoresDescontoModel desconto, ref List<ItemParaAprovacaoModel> itensParaAprovacao, IPecAnalisaDescontoIndividual analisaDesconto = null)
        {
            int empresa = request.Empresa, revenda = request.Revenda, os = request.NroOs;
            char tipo = request.TipoServicoOs;

            // The returned parameters supply CodigoTransacao, which selects the parts below.
            // ClienteEmissaoNfPecas must have a value here or .Value throws.
            var descontoCalcIcms = ObterParametrosCalculoICMSComoDesconto(empresa, revenda, os, tipo, request.ClienteEmissaoNfPecas.Value);
            // Only the value "S" turns on group capping in ObterDescontoCfeGrupo. Any other value
            // leaves each part at desconto.PerDescontoPeca.
            var descontoCfeGrupo = new FuncoesGerais().ObterParametro(request.Empresa, request.Revenda, "DESCONTO_CFE_GRUPO", "OFI_PARAMETRO");
            int departamento = fatVendedorModulo.ObterDepartamento(request.Empresa, request.Revenda, request.Usuario);
            bool aguardandoAprovacaoPeca = false;
            bool vendaPermitida = true;
            bool passouLimiteGrupo = false;
            decimal valorTotalDescontoPeca = 0M;
            List<string> mensagensAprovacao = new List<string>();

            foreach (var peca in ofiPecaOSModulo.ObterPecasFechamentoOs(request.Empresa, request.Revenda, request.NroOs, request.TipoServicoOs, pecParametroDMSModulo.UsaMaisDeUmaTributacao(request.Empresa, request.Revenda), descontoCalcIcms.CodigoTransacao))
            {
                // Parts for which PermiteDesconto is false are skipped entirely. They get no
                // analysis, add nothing to the total and create no approval request.
                if (PermiteDesconto(request.Empresa, peca.Kit, peca.AcrescimoDesconto, request.Usuario, request.Revenda, peca.ItemEstoque))
                {
                    decimal perDesconto = ObterDescontoCfeGrupo(request.Empresa, request.Revenda, peca.ItemEstoque, descontoCfeGrupo, desconto.PerDescontoPeca, ref passouLimiteGrupo);
                    // The analyser returns a status code that the switch below maps to an action.
                    // A null price policy is sent as 0.
                    int statusDesconto = analisaDesconto.AnalisaDescontoIndividual(request.Empresa, request.Revenda, request.Usuario, departamento,
                                                                                          peca.ItemEstoque, Convert.ToDouble(perDesconto), peca.ValUnitario, true, request.ClienteEmissaoNfPecas.Value,
                                                                                          ObterPoliticaPrecoPeca(peca.PoliticaPrecoPeca), "O", 0);
                    // A discount within the customer's own discount clears the status to 0 unless
                    // the analyser returned 3. For example, with customer 8% and part 5%, a status
                    // of 1 becomes 0.
                    if (perDesconto <= desconto.PerDescontoCliente.Value && statusDesconto != 3)
                        statusDesconto = 0;

                    // Despite its name, this is the unit price after the discount. For example,
                    // 200 at 10% gives 200 - 20 = 180 before the helper's rounding.
                    decimal valorDesconto = peca.ValUnitario - peca.ValUnitario * (perDesconto / 100);
                    valorDesconto = CNPUtils.RoundToCNPDecimal(valorDesconto, -2);

                    // Adds perDesconto of the already discounted price. With the 180 above and
                    // 10%, this adds 18.00. The total is used only in the confirmation text below.
                    valorTotalDescontoPeca += CNPUtils.RoundToCNPDecimal(valorDesconto * (perDesconto / 100), 2);

                    // Status values not listed here fall through and have no effect on the result.
                    switch (statusDesconto)
                    {
                        case (int)Enumeradores.AprovacaoDesconto.LiberaVenda:
                            break;
                        case (int)Enumeradores.AprovacaoDesconto.DescontoGrupo:
                        case (int)Enumeradores.AprovacaoDesconto.DescontoUsuario:
                        case (int)Enumeradores.AprovacaoDesconto.PrecoAbaixoCusto:
                            // One part that is left pending sets vendaPermitida to false, and a
                            // later part does not set it back to true. The result therefore
                            // stays blocked while any part is pending.
                            vendaPermitida = GerarSolicitacaoAprovacaoPeca(request, peca, statusDesconto, perDesconto, ref aguardandoAprovacaoPeca, ref itensParaAprovacao, ref mensagensAprovacao) && vendaPermitida;
                            break;
                        case 4:
                            // Status 4 aborts the whole check with error 2034 and names the item.
                            throw new BeltaroParametrosRequestInvalidos($"[Erro 2034] Item do Estoque não encontrado ou removido. Item: [{peca.ItemEstoquePub}].");
                    }
                }
            }

            // When a part was capped by its group and the request carries no answer yet, the
            // closing stops with code 209 and a yes/no question that shows the grantable total.
            // The caller must resend with LiberarDescontoDentroLimiteGrupo filled in to get past
            // this point.
            if (passouLimiteGrupo && request.LiberarDescontoDentroLimiteGrupo is null)
            {
                throw new BeltaroException("Operação necessita de confirmação", "", null, 209, "",
                                        ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Com base no percentual do grupo de desconto/lote econômico dos itens, somente pode ser concedido o desconto de [{valorTotalDescontoPeca.ToString("N2")}]. Confirma ? "));
            }
            // An answer equal to 78 blocks the sale. Any other answer keeps the result computed in
            // the loop.
            if (passouLimiteGrupo && ((int?)request.LiberarDescontoDentroLimiteGrupo ?? default) == 78)
                vendaPermitida = false;

            decimal perUsuario = (decimal)Convert.ToDecimal(UsuariosModulo.MaximoPercentualDescontoUsuario(request.Usuario));
            // Last step. A blocked sale can still be released for a user with the parts-discount
            // function permission, and all collected messages travel into the approval record.
            vendaPermitida = LiberarVendaParaUsuarioComPermissao(request, vendaPermitida, (int)Enumeradores.Funcao.Descontopecasrisco, "P", perUsuario, string.Join(Environment.NewLine, mensagensAprovacao));


            return vendaPermitida;
        }
        /// <summary>
        /// Returns the percentage to apply to one part and raises passouLimiteGrupo when the group
        /// allows less than requested. When the parameter is "S" and the request is 15% against a
        /// group 10%, it returns 10 and sets the flag. For a request of 5% against a group 10%, it
        /// returns 5 and leaves the flag. With any other parameter, the requested percentage comes
        /// back unchanged.
        /// </summary>
        private decimal ObterDescontoCfeGrupo(int empresa, int revenda, int itemEstoque, string descontoCfeGrupo, decimal perDescontoPeca, ref bool passouLimiteGrupo)
        {
            decimal perDesconto = perDescontoPeca;

            if (descontoCfeGrupo == "S")
            {
                // The group percentage replaces the request first, so the two comparisons below
                // decide between them.
                perDesconto = moduloFuncoesGeraisOficina.BuscaDescontoGrupoPeca(empresa, revenda, itemEstoque);
                
                if (perDescontoPeca < perDesconto)
                {
                    perDesconto = perDescontoPeca;
                }
                //Passou o limite do Grups - Mencionando "somente pode ser concedido o desconto de [{valorDesconto}]"
                if(perDescontoPeca > perDesconto)
                    passouLimiteGrupo = true;
            }
            return perDesconto;
        }

        /// <summary>
        /// A part without a price policy is analysed with policy 0.
        /// </summary>
        private int ObterPoliticaPrecoPeca(int? politicaPreco)
        {
            if (!politicaPreco.HasValue)
                return 0;
            else
                return politicaPreco.Value;
        }

        /// <summary>
        /// Three outcomes. It returns true when the approval module says the request is approved.
        /// It returns false after appending a new request and its message when nothing is pending.
        /// It throws with the module's returned text when a request is already waiting.
        /// </summary>
        private bool GerarSolicitacaoAprovacaoPeca(GravarItensModel request, PecasOSModel peca, int statusDesconto, decimal perDesconto, ref bool aguardandoAprovacao, ref List<ItemParaAprovacaoModel> itensParaAprovacao, ref List<string> mensagensAprovacao)
        {
            string mensagemRetorno = "";
            bool vendaLiberada = false;
            // A below-cost status is checked against its own function code. Group and user limits
            // both use the parts-discount function.
            int funcao = statusDesconto == (int)Enumeradores.AprovacaoDesconto.PrecoAbaixoCusto ? (int)Enumeradores.Funcao.PrecoPecaAbaixoCusto : (int)Enumeradores.Funcao.Descontopecasrisco;

            // The flags are filled by the approval module through ref. Parts pass the percentage
            // in the third amount argument, while services pass theirs in the fourth.
            if (!gerAprovacaoModulo.SolicitacaoAprovada(request.Empresa, request.Revenda, peca.Contato, funcao, request.Usuario,
                                                            ref aguardandoAprovacao, 0M, 0M, perDesconto, 0M, true, ref mensagemRetorno))
            {
                if (!aguardandoAprovacao)
                {
                    var itemParaAprovacao = new ItemParaAprovacaoModel
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        Contato = peca.Contato,
                        Usuario = request.Usuario,
                        Quantidade = peca.Quantidade,
                        ValUnitario = peca.ValUnitario,
                        PercentualSolicitado = (double)perDesconto,
                        TipoServicoOs = peca.TipoServicoOS.ToChar(),
                        Funcao = funcao,
                        RetDesc = statusDesconto,
                        Tipo = 'P',
                        CodItem = peca.ItemEstoque,
                        DesItem = peca.ItemEstoquePub
                    };


                    // Only the three statuses that LiberarVendaPecas sends here get texts. Any
                    // other status would leave Pergunta and Mensagem unset.
                    switch (statusDesconto)
                    {
                        case (int)Enumeradores.AprovacaoDesconto.DescontoGrupo:
                            itemParaAprovacao.Pergunta = $"Desconto para Item [{peca.ItemEstoquePub}]\r\nUltrapassa limite do Grupo de Desconto/Lote Econômico!\r\nSolicitar autorização?";
                            itemParaAprovacao.Mensagem = $"Desconto de {perDesconto.ToString("N2")}% é MAIOR que o desconto permitido para o grupo do Item.";
                            break;
                        case (int)Enumeradores.AprovacaoDesconto.DescontoUsuario:
                            itemParaAprovacao.Pergunta = $"Desconto para Item [{peca.ItemEstoquePub}]\r\nUltrapassa limite de Desconto do Usuário!\r\nSolicitar autorização?";
                            itemParaAprovacao.Mensagem = $"Desconto de {perDesconto.ToString("N2")}% é MAIOR que o desconto permitido este usuário.";
                            break;
                        case (int)Enumeradores.AprovacaoDesconto.PrecoAbaixoCusto:
                            itemParaAprovacao.Pergunta = $"Desconto para Item [{peca.ItemEstoquePub}]\r\nOcasiona preço final menor que o preço de custo!\r\nSolicitar autorização?";
                            itemParaAprovacao.Mensagem = $"Desconto de {perDesconto.ToString("N2")}% ocasiona preço final MENOR que o preço de custo.";
                            break;
                    }

                    // The message list is joined later into the observation of the self-approval
                    // record.
                    itensParaAprovacao.Add(itemParaAprovacao);
                    mensagensAprovacao.Add(itemParaAprovacao.Mensagem);
                }
                else
                    throw new BeltaroException(mensagemRetorno);
            }
            else
                vendaLiberada = true;
            return vendaLiberada;
        }
        /// <summary>
        /// Returns true when the labour discount lets the sale go on. Every discountable service is
        /// checked against the same order-wide labour percentage. Unapproved services are collected
        /// into itensParaAprovacao, and a request already waiting throws.
        /// </summary>
        private bool LiberarVendaServicos(GravarItensModel request, ValoresDescontoModel desconto, ref List<ItemParaAprovacaoModel> itensParaAprovacao)
        {
            string mensagemRetorno = "";
            bool aguardandoAprovacao = false;
            bool vendaLiberada = true;
            List<string> mensagensAprovacao = new List<string>();

            // This is the user's labour limit, not the parts limit used in LiberarVendaPecas.
            decimal perUsuario = Convert.ToDecimal(UsuariosModulo.MaximoPercentualDescontoMoUsuario(request.Usuario));
            foreach (ServicosOSModel servico in ofiServicoOSModulo.ObterServicosFechamentoOs(request.Empresa, request.Revenda, request.NroOs, request.TipoServicoOs))
            {
                // The compared percentage is the same for every service. So when it exceeds the
                // user's limit, each discountable service gets its own approval check. When it is
                // within the limit, no service is checked.
                if (PermiteDesconto(request.Empresa, servico.Kit, servico.AcrescimoDesconto) && desconto.PerDescontoMO > perUsuario)
                {
                    if (!gerAprovacaoModulo.SolicitacaoAprovada(request.Empresa,
                                                                request.Revenda,
                                                                servico.Contato,
                                                                (int)Enumeradores.Funcao.OfiDescontoServico,
                                                                request.Usuario,
                                                                ref aguardandoAprovacao,
                                                                0M, 0M, 0M, desconto.PerDescontoMO,
                                                                true,
                                                                ref mensagemRetorno))
                    {
                        // One unapproved service blocks the result, and later approved services do
                        // not set it back.
                        vendaLiberada = false;

                        if (!aguardandoAprovacao)
                        {
                            // Services always record the user-limit status. They are identified by
                            // model and labour code rather than a stock item.
                            ItemParaAprovacaoModel itemParaAprovacao = new ItemParaAprovacaoModel
                            {
                                Empresa = request.Empresa,
                                Revenda = request.Revenda,
                                Contato = servico.Contato,
                                Usuario = request.Usuario,
                                Quantidade = servico.Quantidade,
                                ValUnitario = servico.ValServico,
                                PercentualSolicitado = (double)desconto.PerDescontoMO,
                                TipoServicoOs = servico.TipoServicoOS.ToChar(),
                                Funcao = (int)Enumeradores.Funcao.OfiDescontoServico,
                                RetDesc = (int)Enumeradores.AprovacaoDesconto.DescontoUsuario,
                                Tipo = 'S',
                                CodItem = servico.Servico,
                                DesItem = $"{servico.ModeloServico}-{servico.Maodeobra}",
                                Pergunta = $"Desconto para Item [{servico.ModeloServico}-{servico.Maodeobra}]\r\nUltrapassa limite de Desconto do Usuário!\r\nSolicitar autorização?",
                                Mensagem = $"Desconto de {desconto.PerDescontoMO.ToString("N2")}% é MAIOR que o desconto [{perUsuario}%] permitido para este usuário.{Environment.NewLine}Serviço: {servico.ModeloServico}-{servico.Maodeobra} - {servico.Descricao} - QTD: {servico.Quantidade}"
                            };

                            mensagensAprovacao.Add(itemParaAprovacao.Mensagem);
                            itensParaAprovacao.Add(itemParaAprovacao);
                        }
                        else
                            throw new BeltaroException(mensagemRetorno);
                    }
                }
            }
            // The same permission fallback as for parts, with the labour function and the labour
            // limit.
            vendaLiberada = LiberarVendaParaUsuarioComPermissao(request, vendaLiberada, (int)Enumeradores.Funcao.OfiDescontoServico, "S", perUsuario, string.Join(Environment.NewLine, mensagensAprovacao));
            return vendaLiberada;
        }

        /// <summary>
        /// Turns a blocked result into true when the user has the permission for funcao and the
        /// request's own percentage is within perUsuario. For example, a request of 12% against a
        /// limit of 15% passes. The percentage comes from the request rather than from
        /// ValoresDescontoModel: "S" selects PerDescontoMO and any other value selects
        /// PerDescontoPeca. A result that is already true is returned without writing anything.
        /// </summary>
        private bool LiberarVendaParaUsuarioComPermissao(GravarItensModel request, bool vendaLiberada, int funcao, string tipoItem, decimal perUsuario, string mensagem)
        {
            decimal percentualAnalisar = request.PerDescontoPeca;
            if (tipoItem == "S")
                percentualAnalisar = request.PerDescontoMO;

            if (!vendaLiberada && funcoesGerais.PermissaoFuncao(request.Usuario, funcao) && percentualAnalisar <= perUsuario)
            {
                vendaLiberada = true;
                var aprovacao = new GerAprovacaoModel();

                aprovacao.Empresa = request.Empresa;
                aprovacao.Revenda = request.Revenda;
                aprovacao.Contato = (long)request.Contato;
                // The record is written as approved with -1 as its request number and the same
                // user as requester and approver.
                aprovacao.NumeroSolicitacaoAprovacao = -1;
                aprovacao.Funcao = funcao;
                aprovacao.TipoOperacao = 'O';
                aprovacao.UsuarioSolicitante = request.Usuario;
                aprovacao.UsuarioAprovador = request.Usuario;
                aprovacao.Aprovado = 'S';
                aprovacao.PercentualSolicitado = Convert.ToDouble(request.PerDescontoPeca);
                aprovacao.PercentualAprovado = Convert.ToDouble(request.PerDescontoPeca);
                aprovacao.ValorSolicitado = 0M;
                aprovacao.ValorAprovado = 0M;
                aprovacao.ObservacaoIda = mensagem;
                aprovacao.ObservacaoVolta = "";

                // The record is written before returning, so each release through this path leaves
                // one approval row.
                GerAprovacaoModulo.GravaSolicitacaoAprovacao(aprovacao);
            }

            return vendaLiberada;
        }

        /// <summary>
        /// Fills in whichever side of each discount, value or percentage, was left at zero, using
        /// the order's parts and labour totals. It then adds the customer's own discount
        /// percentage, which LiberarVendaPecas uses to clear statuses.
        /// </summary>
        private ValoresDescontoModel ObterDescontos(GravarItensModel parametro, DbTransaction dbTransaction = null)
        {
            var totalPecas = ObterTotalPecasPorTipoServico(parametro.Empresa, parametro.Revenda, parametro.NroOs, parametro.Usuario, parametro.TipoServicoOs, dbTransaction);
            var totalServicos = ObterTotalServicosPorTipoServico(parametro.Empresa, parametro.Revenda, parametro.NroOs, parametro.TipoServicoOs, dbTransaction);

            decimal percentualDescontoPeca = parametro.PerDescontoPeca;
            // A value given without a percentage becomes a percentage. For example, 50 off a parts
            // total of 400 gives 12.5%.
            if (parametro.VlrDescontoPeca > 0 && parametro.PerDescontoPeca == 0)
            {
                percentualDescontoPeca = (parametro.VlrDescontoPeca * 100) / totalPecas;
            }

            decimal percentualDescontoMO = parametro.PerDescontoMO;
            // The labour conversion runs only with a positive labour total. Otherwise the
            // percentage stays at 0.
            if (parametro.VlrDescontoMO > 0 && parametro.PerDescontoMO == 0 && totalServicos > 0)
            {
                percentualDescontoMO = (parametro.VlrDescontoMO * 100) / totalServicos;
            }

            // The check runs after conversion, so a value larger than the total is rejected too.
            // For example, 500 off 400 gives 125% and error 2204.
            if (percentualDescontoPeca > 100 || percentualDescontoMO > 100)
                throw new BeltaroException("[Erro 2204] Desconto maior que 100%");

            decimal descontoPeca = parametro.VlrDescontoPeca;
            // A percentage given without a value becomes a value. For example, 10% of 400 gives
            // 40. When both are given, both are kept as sent.
            if (parametro.VlrDescontoPeca == 0 && percentualDescontoPeca > 0 && totalPecas > 0)
                descontoPeca = (percentualDescontoPeca * totalPecas) / 100;

            decimal descontoMO = parametro.VlrDescontoMO;
            if (descontoMO == 0 && percentualDescontoMO > 0 && totalServicos > 0)
                descontoMO = (percentualDescontoMO * totalServicos) / 100;

            decimal descontoCliente = fatClienteModulo.ObterDescontoCliente(parametro.ClienteEmissaoNfPecas.Value);

            return new ValoresDescontoModel
            {
                PerDescontoPeca = percentualDescontoPeca,
                PerDescontoMO = percentualDescontoMO,

                VlrDescontoPeca = descontoPeca,
                VlrDescontoMO = descontoMO,

                PerDescontoCliente = descontoCliente
            };
        }
        
        /// <summary>
        /// Finds the ICMS rate for one part. It takes the part's tax code, optionally overridden
        /// for the order, derives the fiscal operation code for the dealer's state, the transaction
        /// and the customer, then reads that code's ICMS rate. A missing rate comes back as 0.
        /// </summary>
        public decimal RetornaAliqICMS(int empresa, int revenda, int clienteEmissaoNf, string codigoTransacao, int indicadorPresenca, int nroEnderecoClientePec, int itemEstoque, int nroOs, int nroSolicitacao, int nroLancamento, long contato, int indTot)
        {
            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
            var trib = pecItemEstoqueModulo.RetornaTributacaoPeca(empresa, itemEstoque);
            string uf = new GerRevendaModulo().ObterUf(empresa, revenda);
            int? codTributacao = trib.CodigoTributacaoS;
            // A value of indTot other than 1 switches to the bonus tax code, and a null bonus code
            // becomes 0.
            if (indTot != 1)
                codTributacao = trib.CodigoTributacaoBonif.GetValueOrDefault();
            if (pecParametroDMSModulo.UsaMaisDeUmaTributacao(empresa, revenda))
            {
                string codTributBitrib = funcoesGerais.RetornaCodTributBitribOS(empresa, revenda, itemEstoque, nroOs, nroSolicitacao, nroLancamento, contato);
                // With more than one taxation in use, a non-empty order-specific code replaces the
                // part's code.
                if (!string.IsNullOrEmpty(codTributBitrib))
                    codTributacao = codTributBitrib.ToInt();
            }
            int nroCFP = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(empresa, revenda, uf, codigoTransacao, clienteEmissaoNf, codTributacao.Value, "P", "", trib.PosicaoFiscal, indicadorPresenca, null, null, nroEnderecoClientePec);
            return new FatCodfiscalOperacaoModulo().RetornaALiquotaICMS(empresa, revenda, nroCFP).GetValueOrDefault();

        }

        /// <summary>
        /// True only when the customer is flagged 'S' as a public body and its legal-entity record
        /// marks CSLL, PIS ST or COFINS ST as retained. A customer with no legal-entity record
        /// always gets false.
        /// </summary>
        public bool RegraSomenteOrgaoPublico(int empresa, int revenda, string tipoServico, int clienteEmissaoNf)
        {
            FatPessoaJuridicaModulo fatPessoaJuridicaModulo = new FatPessoaJuridicaModulo();
            char? orgaoPublico = fatPessoaJuridicaModulo.ValidaClienteEhOrgaoPublico(clienteEmissaoNf);
            var pessoaJuridica = fatPessoaJuridicaModulo.ObterPessoaJuridica(clienteEmissaoNf);
            char trib = 'N';
            if (pessoaJuridica != null)
            {
                if (pessoaJuridica.IncideCsll == (char)ServPessoaJuridicaEnums.Tributacao.Retido)
                {
                    trib = 'S';
                }
                else if (pessoaJuridica.IncidePisSt == (char)ServPessoaJuridicaEnums.Tributacao.Retido)
                {
                    trib = 'S';
                }
                else if (pessoaJuridica.IncideCofinsSt == (char)ServPessoaJuridicaEnums.Tributacao.Retido)
                {
                    trib = 'S';
                }
            }
            return (orgaoPublico == 'S') && (trib == 'S');
        }

        /// <summary>
        /// Decides whether PCC (PIS, COFINS, CSLL) is withheld on a service and returns "S", "N", a
        /// flag character as text, or "" for customers that are not legal entities. servico -1
        /// means no specific service. On the first call with primeiroAcesso true and a
        /// non-withholding result, one explanatory warning is appended to mensagemAviso and
        /// primeiroAcesso is cleared.
        /// </summary>
        public string TributaPccServico(int empresa, int revenda, string tipoServico, long contato, int nroOS, int clienteEmissaoNfServ, ref string mensagemAviso, ref bool primeiroAcesso, int servico = -1)
        {
            FatClienteModulo fatClienteModulo = new FatClienteModulo();
            var cliente = fatClienteModulo.GetFatCliente(clienteEmissaoNfServ);
            string tributaOsServ = "";

            bool PCC = false;
            bool retemPCCExcecao = false;
            bool retemPCCCliente = false;
            bool retemPCCRevenda = false;
            bool retemPCCCorretivo = false;
            string corretivo = "";

            // Customers whose Fisjur is not 'J' skip everything, so the result is "" and
            // mensagemAviso is left unchanged.
            if (cliente.Fisjur == 'J')
            {
                var tipoSrv = new OfiTipoServicoModulo().GetOfiTipoServico(empresa, revenda, tipoServico);
                if (tipoSrv.SomenteOrgaoPublico == "S")
                {
                    if (RegraSomenteOrgaoPublico(empresa, revenda, tipoServico, clienteEmissaoNfServ))
                    {
                        tributaOsServ = "S";
                    }
                    else
                    {
                        tributaOsServ = "N";
                    }
                }
                // This block runs only when the service type is not restricted to public bodies.
                // Otherwise tributaOsServ stays "S" or "N" as decided above.
                if (tributaOsServ == "")
                {
                    var pessoaJuridica = new FatPessoaJuridicaModulo().ObterPessoaJuridica(clienteEmissaoNfServ);
                    if (pessoaJuridica != null)
                    {
                        // Checks CSLL, then PIS ST, then COFINS ST, and stops at the first one
                        // marked retained. The result is that flag's character as text, and the
                        // exception flag is set only when that text is "S".
                        if (Convert.ToInt32(pessoaJuridica.IncideCsll) == (int)ServPessoaJuridicaEnums.Tributacao.Retido)
                        {
                            tributaOsServ = pessoaJuridica.IncideCsll.ToString();
                        }
                        else if (Convert.ToInt32(pessoaJuridica.IncidePisSt) == (int)ServPessoaJuridicaEnums.Tributacao.Retido)
                        {
                            tributaOsServ = pessoaJuridica.IncidePisSt.ToString();
                        }
                        else if (Convert.ToInt32(pessoaJuridica.IncideCofinsSt) == (int)ServPessoaJuridicaEnums.Tributacao.Retido)
                        {
                            tributaOsServ = pessoaJuridica.IncideCofinsSt.ToString();
                        }
                        else
                            tributaOsServ = "N";

                        retemPCCExcecao = tributaOsServ == "S";
                    }
                    else
                        retemPCCExcecao = false;

                    if (tributaOsServ != "S")
                    {
                        // A customer whose Simples flag equals the retained value keeps the result
                        // as it is. Otherwise the order's done-outside-the-dealer flag decides,
                        // and a null flag counts as 'N'.
                        if (Convert.ToInt32(cliente.EnquadradoNoSimples) != (int)ServPessoaJuridicaEnums.Tributacao.Retido)
                        {
                            tributaOsServ = ofiOrdemServicoModulo.RetornaServicoFeitoForaRevenda(empresa, revenda, nroOS).GetValueOrDefault('N').ToString();
                            retemPCCRevenda = tributaOsServ == "S";
                        }
                    }

                    // For a specific service, the service type's PCC flag decides first. When that
                    // flag is "N", the per-service flag can still turn withholding on.
                    if (tributaOsServ == "S" && servico != -1)
                    {
                        tributaOsServ = tipoSrv.TributaPISSTCOFINSSTCSLL;
                        PCC = tributaOsServ == "S";
                        if (tributaOsServ == "N")
                        {
                            tributaOsServ = ofiOrdemServicoModulo.RetornaTributaServicoPcc(empresa, revenda, contato, servico, nroOS).GetValueOrDefault('N').ToString();
                            retemPCCCliente = tributaOsServ == "S";
                        }
                    }
                }

                //[SD-75124] não se aplica PCC em OS corretiva
                if (tributaOsServ == "S" && servico != -1)
                {
                    // A corrective service turns "S" into "N". The corrective value also selects
                    // the first warning below.
                    corretivo = new OfiServicoOSModulo().ObterCorretivo(empresa, revenda, nroOS, tipoServico, servico).GetValueOrDefault('N').ToString();
                    if (corretivo == "S")
                        tributaOsServ = "N";
                }
                

                // These values are recomputed only to choose the warning text and do not change
                // tributaOsServ. The per-service query runs even when servico is -1.
                if (!retemPCCRevenda)
                {
                    PCC = tipoSrv.TributaPISSTCOFINSSTCSLL == "S";
                    retemPCCCliente = ofiOrdemServicoModulo.RetornaTributaServicoPcc(empresa, revenda, contato, servico, nroOS).GetValueOrDefault('N').ToString() == "S";
                }

                // primeiroAcesso is cleared whenever the result is "N", empty or "NULL", even if
                // none of the warning branches applied. A withholding result leaves it set for a
                // later call.
                if (primeiroAcesso)
                {
                    if (tributaOsServ == "N" || string.IsNullOrEmpty(tributaOsServ) || tributaOsServ == "NULL")
                    {
                        //Se corretivo sempre não reterá PCC
                        if (corretivo == "S")
                        {
                            mensagemAviso += "\r\n O sistema não retem o PCC, Serviço 'Corretivo'." + 
                                             "\nPara o acesso do campo Serviço 'Corretivo' ir em Manutenção da OS, aba [Serviço] Clicar com o botão direito do mouse e selecionar a opção Detalhes (10).";
                        }
                        else if (tipoSrv.SomenteOrgaoPublico == "S")
                        {
                            mensagemAviso += "\r\n O sistema não retem o PCC, Tipo de Serviço é 'Somente para Orgão Público'. " +
                                             "\nAcesso em Menu: Oficina->Manutenção de Serviços->Tipo de Serviço e no Cadastro do Cliente 'Pessoa Jurídica ' não informou 'Órgão Público' ou nenhuma das Tributações: PIS ST, COFINS ST ou CSLL";
                        }
                        else if (!retemPCCExcecao && (PCC || retemPCCCliente))
                        {
                            mensagemAviso += "\r\n O sistema não retem o PCC, no Cadastro do Cliente 'Pessoa Jurídica' não informada nenhuma das Tributações: PIS ST, COFINS ST ou CSLL " +
                                             "e o 'Serviço/Tipo' informada a retenção do PIS|COFINS|CSLL";
                        }
                        else if (retemPCCExcecao)
                        {
                            if (!PCC || !retemPCCCliente)
                            {
                                mensagemAviso += "\r\n O sistema não retem o PCC, no Cadastro do Cliente 'Pessoa Jurídica' informou uma das Tributações: PIS ST, COFINS ST ou CSLL " +
                                                 "e o 'Serviço/Tipo' não informada a retenção do PIS|COFINS|CSLL";
                            }
                        }
                        primeiroAcesso = false;
                    }
                }
            }
            return tributaOsServ;
        }

        /// <summary>
        /// The service type's ISSQN flag decides, and only its "N" falls back to the service's own
        /// flag. When the type is not found, the value is null rather than "N", so the service is
        /// not consulted and the result is false.
        /// </summary>
        public bool TributaisSqnServico(int empresa, int revenda, string tipoServico, int servico)
        {
            string tributaOsServ = new OfiTipoServicoModulo().GetOfiTipoServico(empresa, revenda, tipoServico)?.TributaISSQN;

            if (tributaOsServ == "N")
                tributaOsServ = new OfiServicoModulo().RetornaTributaServicoIssqn(empresa, servico);
            
            return tributaOsServ == "S";
        }

        /// <summary>
        /// The same pattern for IR. The type's 'N' falls back to the service's flag, and the result
        /// is true only when the final character equals the retained value. A type that is not
        /// found leaves null, and the service is not consulted.
        /// </summary>
        public bool TributaIrServico(int empresa, int revenda, string tipoServico, int servico)
        {
            var tributaIr = new OfiTipoServicoModulo().GetOfiTipoServico(empresa, revenda, tipoServico)?.TributaIR;
            char? tributaOsServ = tributaIr;

            if (tributaOsServ == 'N')
                tributaOsServ = new OfiServicoModulo().RetornaTributaServicoDeIr(empresa, servico);
            
            return Convert.ToInt32(tributaOsServ) == (int)ServPessoaJuridicaEnums.Tributacao.Retido;
        }

        /// <summary>
        /// Whichever branch runs, the result equals the ISS recomputed from valorTotal, percBaseIss
        /// and the rate with the configured rounding. For example, with a recomputed ISS of 9.98, a
        /// valor of 10.00 gives 10.00 - 0.02 and a valor of 9.95 gives 9.95 + 0.03, so both return
        /// 9.98.
        /// </summary>
        public decimal AjustarValorIssRetido(decimal aliquota, decimal valor, decimal valorTotal, char? arredondaIssqn, decimal percBaseIss)
        {
            FuncoesGerais funcoesGerais = new FuncoesGerais();
            decimal issServico = (decimal)funcoesGerais.ArredondamentoISSQN(arredondaIssqn.ToString(), (double)(valorTotal * percBaseIss / 100), (double)aliquota);
            decimal AcertarValProd = valor - issServico;
            if (AcertarValProd != decimal.Zero)
            {
                if (AcertarValProd > decimal.Zero)
                    return valor - AcertarValProd;
                else
                    return valor + AcertarValProd * -1;
            }

            return valor;
        }
        
        /// <summary>
        /// Returns a message when the order's mileage is zero or negative, and an empty string
        /// otherwise. An empty result therefore means the check passed.
        /// </summary>
        public string CheckCampoKMNotaFiscal(int empresa, int revenda, int nroOS)
        {
            var lOrdemServico = ofiOrdemServicoModulo.ObterOrdemServicoSimplificado(empresa, revenda, nroOS);
            if (lOrdemServico.Kilometragem <= 0)
                return "O campo KM deve ser preenchido na Ordem de Serviço, devido a Revenda utilizar a Nova Agend@ Ford.";
            return "";

        }

        #endregion
    }
}
