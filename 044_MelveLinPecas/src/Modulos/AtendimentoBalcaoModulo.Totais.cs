using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Totals of the counter service and the checks made before it is sent to the cashier or to dispatch.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// The totals of the service from its items (PEC_PECA_BALCAO): Valor is the items' net total with the
        /// additional values (freight, insurance, packing, charges) and, with considerarCustoFinanceiro, the financial
        /// cost; ValorTotal is Valor before the discounts. Taxes (IPI, retained ICMS, FCP ST, IRRF, ICMS as discount,
        /// PIS/COFINS retention) are summed apart. somaIcmsNormalEmNotaPecaImportada adds the ICMS of imported items
        /// (origin 1, 2, 6 or 7 of the CST) to Valor. completo also fills the department, the sale kind and the
        /// labels the screen shows.
        /// </summary>
        public PecResumoGeralAtendimentoBalcaoModel RetornaValorRentabilidadeETotal(int empresa,
                                                                                     int revenda,
                                                                                     long contato,
                                                                                     bool considerarCustoFinanceiro = false,
                                                                                     bool somaIcmsNormalEmNotaPecaImportada = false,
                                                                                     DateTime? dataProcessamento = null,
                                                                                     bool completo = false)
        {
            List<PecPecaBalcaoModel> itens = GetPecasSelecionadas(empresa, revenda, contato);
            var resumo = new PecResumoGeralAtendimentoBalcaoModel();

            decimal valorItens = itens.Sum(x => x.ValTotal);
            decimal valorBruto = itens.Sum(x => x.Quantidade * x.ValUnitario);
            decimal desconto = itens.Sum(x => x.ValDesconto);
            decimal custo = itens.Sum(x => (x.ValCusto ?? 0) * x.Quantidade);
            decimal despesas = itens.Sum(x => (x.ValDespesas ?? 0) * x.Quantidade);
            decimal custoFinanceiro = considerarCustoFinanceiro ? itens.Sum(x => x.CustoFin ?? 0) : 0;
            decimal icmsImportados = somaIcmsNormalEmNotaPecaImportada ? ValorIcmsItensImportados(empresa, itens) : 0;

            decimal valor = valorItens + CalculaValorAdicional(empresa, revenda, contato, 'P') + custoFinanceiro + icmsImportados;

            resumo.Valor = Convert.ToDouble(Math.Round(valor, 2));
            resumo.ValorTotal = Convert.ToDouble(Math.Round(valor + desconto, 2));
            resumo.DescontoTotalDoAtendimento = Convert.ToDouble(desconto);
            resumo.PercentualDescontoBruto = valorBruto > 0 ? Convert.ToDouble(Math.Round(desconto * 100 / valorBruto, 2)) : 0;
            resumo.CustoFinanceiro = Convert.ToDouble(custoFinanceiro);
            resumo.ValorIpi = itens.Sum(x => x.ValIpi ?? 0);
            resumo.ValorIcmsRetido = itens.Sum(x => x.ValorIcmsRetido ?? 0);
            resumo.ValorFcpSt = itens.Sum(x => x.ValFcpSt ?? 0);
            resumo.ValorDescontoIrrf = itens.Sum(x => x.ValDescontoIrrf ?? 0);
            resumo.ValorIcmsComoDesconto = itens.Sum(x => x.ValIcmsComoDesconto ?? 0);
            resumo.ValorImpostosComoDesconto = resumo.ValorIcmsComoDesconto;
            resumo.ValorRetidoPisCofins = itens.Sum(x => (x.ValRetencaoPis ?? 0) + (x.ValRetencaoCofins ?? 0));
            resumo.DescontarIcmsDesonerado = resumo.ValorIcmsComoDesconto > 0;

            // Profitability as for each item: (total - expenses - cost) / total, in percent.
            resumo.RentabilidadePercentual = valorItens > 0.009M
                ? Convert.ToDouble(Math.Round(100 * (valorItens - despesas - custo) / valorItens, 2))
                : 0;

            if (completo)
            {
                GerDepartamentoModelOfi departamento = GetDepartamentoSelecionado(empresa, revenda, contato);
                if (departamento != null)
                {
                    resumo.InformacoesDepartamento = new GerDepartamentoModel
                    {
                        Empresa = departamento.Empresa,
                        Revenda = departamento.Revenda,
                        Departamento = departamento.Departamento,
                        Nome = departamento.Nome
                    };
                }

                resumo.TipoVenda = itens.FirstOrDefault()?.TipoVenda ?? ModalidadePadraoParaTipoVenda(departamento);
                resumo.HabilitaDescIcmsDesonerado = resumo.ValorIcmsComoDesconto > 0;

                if (resumo.ValorIcmsComoDesconto > 0)
                {
                    resumo.NomeLabelDescontosInclusos = "Descontos Inclusos";
                    resumo.HintDescontosInclusos = $"ICMS desonerado como desconto: {resumo.ValorIcmsComoDesconto:N2}";
                }
            }

            return resumo;
        }

        /// <summary>
        /// The ICMS of the items whose tax code has an import origin (first digit of the CST 1, 2, 6 or 7).
        /// </summary>
        private decimal ValorIcmsItensImportados(int empresa, List<PecPecaBalcaoModel> itens)
        {
            const string sql = @"SELECT CODIGO_CST
                                   FROM GER_CODIGO_TRIBUTACAO
                                  WHERE EMPRESA = :empresa
                                    AND CODIGO_TRIBUTACAO = :codigoTributacao";

            decimal total = 0;
            foreach (PecPecaBalcaoModel item in itens.Where(x => (x.ValorIcms ?? 0) > 0 && x.CodigoTributacao.HasValue))
            {
                int cst = DbContext.ObterScalar<int?>(sql, new { empresa, codigoTributacao = item.CodigoTributacao }) ?? 0;
                if (new[] { 1, 2, 6, 7 }.Contains(cst / 100))
                {
                    total += item.ValorIcms.Value;
                }
            }

            return total;
        }

        /// <summary>
        /// Brings the service's totals up to date before payment: the additional values (FAT_DADO_ADICIONAL) are spread
        /// over the items and each item's profitability is worked out again from its total, expenses and cost.
        /// </summary>
        public void Totaliza(int empresa, int revenda, long contato, bool somaIcmsNormalEmNotaPecaImportada = false)
        {
            RateioDadosAdicionais(empresa, revenda, contato, "P");

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET RENTABILIDADE = :Rentabilidade
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ATENDE_BALCAO = :AtendeBalcao
                                    AND ITEM_ESTOQUE = :ItemEstoque
                                    AND ORDEM = :Ordem";

            foreach (PecPecaBalcaoModel item in GetPecasSelecionadas(empresa, revenda, contato))
            {
                decimal despesas = (item.ValDespesas ?? 0) * item.Quantidade;
                item.Rentabilidade = item.ValTotal > 0.009M
                    ? Math.Round(100 * (item.ValTotal - despesas - (item.ValCusto ?? 0) * item.Quantidade) / item.ValTotal, 2)
                    : 0;

                DbContext.Execute(sql, new { item.Rentabilidade, item.Empresa, item.Revenda, item.AtendeBalcao, item.ItemEstoque, item.Ordem });
            }
        }

        /// <summary>
        /// Spreads the additional values of the service (freight, insurance, packing, charges of FAT_DADO_ADICIONAL for
        /// the origin) over its items with a quantity, in proportion to their net values (FuncoesGerais.RateioDadosAdicionais,
        /// which writes the items). quantidadeQTde is the mode that function takes ("QL" by default).
        /// </summary>
        public void RateioDadosAdicionais(int empresa, int revenda, long contato, string origem, string quantidadeQTde = "QL")
        {
            List<PecPecaBalcaoModel> itens = GetPecasSelecionadas(empresa, revenda, contato).Where(x => x.Quantidade > 0).ToList();
            if (itens.Count == 0)
            {
                return;
            }

            double valorTotalPecas = itens.Sum(x => CNPUtils.RoundToCNP(Convert.ToDouble(x.Quantidade * x.ValUnitario - x.ValDesconto), -2));

            FuncoesGerais.RateioDadosAdicionais(empresa, revenda, contato, origem, valorTotalPecas, quantidadeQTde, itens);
        }

        /// <summary>
        /// Clears the retained ICMS (ICMS ST) of every item of the service.
        /// </summary>
        public void ZeraIcmsRetido(int empresa, int revenda, long contato)
        {
            RecalculaICMSRetido(empresa, revenda, contato, true, true);
        }

        /// <summary>
        /// Works out the income tax withheld (VAL_DESCONTO_IRRF) of each item from the client's IR rate for parts
        /// (FAT_CLIENTE); a client who does not withhold IR gets 0.
        /// </summary>
        public void RecalculaIR(int empresa, int revenda, long contato)
        {
            DadosClienteAtendimentoBalcao cliente = BuscaDadosCliente(empresa, revenda, contato);
            decimal percentual = cliente != null && cliente.ReterIR == 'S' ? Convert.ToDecimal(cliente.PercentualIRPecas ?? 0) : 0;

            const string sql = @"UPDATE PEC_PECA_BALCAO
                                    SET VAL_DESCONTO_IRRF = :ValDescontoIrrf
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ATENDE_BALCAO = :AtendeBalcao
                                    AND ITEM_ESTOQUE = :ItemEstoque
                                    AND ORDEM = :Ordem";

            foreach (PecPecaBalcaoModel item in GetPecasSelecionadas(empresa, revenda, contato))
            {
                item.ValDescontoIrrf = Math.Round(item.ValTotal * percentual / 100, 2);
                DbContext.Execute(sql, new { item.ValDescontoIrrf, item.Empresa, item.Revenda, item.AtendeBalcao, item.ItemEstoque, item.Ordem });
            }
        }

        /// <summary>
        /// The category (FAT_CLIENTE.CATEGORIA) of the client of the service.
        /// </summary>
        public int? BuscaCategoriaCliente(int empresa, int revenda, long contato)
        {
            return BuscaDadosCliente(empresa, revenda, contato)?.Categoria;
        }

        /// <summary>
        /// For each item, whether the tax code the transaction gives it for the client's state and category
        /// (FAT_REF_CODIGO_FISCAL over the item's sale tax code) is tax substitution (GER_CODIGO_TRIBUTACAO.SUBSTITUICAO,
        /// 'N' when none), with the item's add/discount flag (PEC_ITEM_ESTOQUE.ACRESCIMO_DESCONTO).
        /// </summary>
        public List<AuxiliarItemModel> BuscaDadosRefCodigoFiscal(int empresa, int revenda, string tipoTransacao, string uf, int? categoria, List<PecPecaBalcaoModel> itens)
        {
            const string sql = @"SELECT PIE.ITEM_ESTOQUE ItemEstoque,
                                        PIE.ACRESCIMO_DESCONTO AcrescimoDesconto,
                                        COALESCE((SELECT GCT.SUBSTITUICAO
                                                    FROM FAT_REF_CODIGO_FISCAL CF
                                                   INNER JOIN GER_CODIGO_TRIBUTACAO GCT ON (GCT.EMPRESA = CF.EMPRESA AND
                                                                                            GCT.CODIGO_TRIBUTACAO = CF.CODIGO_TRIBUTACAO)
                                                   WHERE CF.EMPRESA = PIE.EMPRESA
                                                     AND CF.REVENDA = :revenda
                                                     AND CF.TIPO_TRANSACAO = :tipoTransacao
                                                     AND CF.UF = :uf
                                                     AND CF.CATEGORIA = :categoria
                                                     AND CF.CODIGO_TRIBUTACAO_ORI = PIE.CODIGO_TRIBUTACAO_S), 'N') Substituicao
                                   FROM PEC_ITEM_ESTOQUE PIE
                                  WHERE PIE.EMPRESA = :empresa
                                    AND PIE.ITEM_ESTOQUE = :itemEstoque";

            var retorno = new List<AuxiliarItemModel>();
            foreach (int itemEstoque in itens.Select(x => x.ItemEstoque).Distinct())
            {
                AuxiliarItemModel dados = DbContext.Obter<AuxiliarItemModel>(sql, new { empresa, revenda, tipoTransacao, uf, categoria, itemEstoque });
                if (dados != null)
                {
                    retorno.Add(dados);
                }
            }

            return retorno;
        }

        /// <summary>
        /// The service's buttons may be used: it was not cancelled and is not at the cashier yet (else 412).
        /// </summary>
        public bool ValidaAcessoBotoes(DadosIdentificacaoAtendimentoModel model)
        {
            selPecaPai.VerificaSeAtendimentoFoiCancelado(model.Empresa, model.Revenda, model.Contato, true);
            selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(model.Empresa, model.Revenda, model.Contato, false);
            return true;
        }

        /// <summary>
        /// The client the invoice is made for (the invoice client when chosen, else the service's) must have a CPF/CNPJ,
        /// unless a foreign client (else 412).
        /// </summary>
        public void ValidaClienteSemCpfCnpjCadastrado(DadosConfirmacaoAtendimento item)
        {
            DadosClienteAtendimentoBalcao cliente = BuscaDadosCliente(item.Empresa, item.Revenda, item.Contato, item.ClienteNotaFiscal > 0 ? item.ClienteNotaFiscal : -1);
            if (cliente == null || cliente.ClienteEstrangeiro == 'S')
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(cliente.CgcCpf) && string.IsNullOrWhiteSpace(cliente.Cgc) && (cliente.Cpf ?? 0) == 0)
            {
                throw new BeltaroException($"Cliente [{cliente.Cliente} - {cliente.NomeCliente}] sem CPF/CNPJ cadastrado. Ajuste o cadastro do cliente antes de confirmar o atendimento.", "", null, CodigoStatusWarning);
            }
        }

        /// <summary>
        /// With the parts parameter BLOQUEAR_CLIENTE_SEM_CREDITO, a client whose credit is blocked (own or of the group)
        /// may only buy on terms with an approving user; a sale paid in cash (no term over 0 days) passes.
        /// </summary>
        public void ValidaProcessoBloqueioClienteSemCredito(DadosConfirmacaoAtendimento item, int? usuarioAprovador)
        {
            const string sqlParametro = @"SELECT BLOQUEAR_CLIENTE_SEM_CREDITO FROM PEC_PARAMETRO WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
            if ((DbContext.ObterScalar<char?>(sqlParametro, new { item.Empresa, item.Revenda }) ?? 'N') != 'S' || usuarioAprovador.HasValue)
            {
                return;
            }

            DadosClienteAtendimentoBalcao cliente = BuscaDadosCliente(item.Empresa, item.Revenda, item.Contato, item.ClienteNotaFiscal > 0 ? item.ClienteNotaFiscal : -1);
            if (cliente == null || (cliente.BloqueioCredito == 0 && (cliente.BloqueioCreditoGrupo ?? 0) == 0))
            {
                return;
            }

            const string sqlPrazo = @"SELECT COUNT(*)
                                        FROM OFI_FORMA_PAGAMENTO
                                       WHERE EMPRESA = :Empresa
                                         AND REVENDA = :Revenda
                                         AND CONTATO = :Contato
                                         AND ORIGEM = 'P'
                                         AND NRO_DIAS > 0";

            if (DbContext.ObterScalar<int>(sqlPrazo, new { item.Empresa, item.Revenda, item.Contato }) > 0)
            {
                throw new BeltaroException($"Cliente [{cliente.Cliente} - {cliente.NomeCliente}] com crédito bloqueado. A venda a prazo necessita de aprovação.", "", null, CodigoStatusWarning);
            }
        }

        /// <summary>
        /// The items that still wait for an approval stop the confirmation (412): those whose discount or price needs an
        /// authorization (SOLICITACAO) not yet given. With FornecedorDSH, also the items of a supplier with a minimum order
        /// value (FOR_FORNECEDOR.VAL_MINIMO_PEDIDO) whose total in the service does not reach it.
        /// </summary>
        public void ItensParaAprovacao(DadosConfirmacaoAtendimento item, PecParametroModulo.TipoChamadaAprovacoes tipoChamada)
        {
            List<PecPecaBalcaoModel> itens = GetPecasSelecionadas(item.Empresa, item.Revenda, item.Contato);

            List<string> pendentes = itens.Where(x => x.Solicitacao.HasValue && x.Autorizado != 'S').Select(x => x.ItemEstoquePub).ToList();
            if (pendentes.Count > 0)
            {
                throw new BeltaroException($"Existem itens aguardando aprovação: [{string.Join(", ", pendentes)}].", "", null, CodigoStatusWarning);
            }

            if (tipoChamada == PecParametroModulo.TipoChamadaAprovacoes.FornecedorDSH)
            {
                const string sql = @"SELECT FF.COD_FORNECEDOR Codigo,
                                            FF.DES_FORNECEDOR Descricao,
                                            FF.VAL_MINIMO_PEDIDO ValorMinimoPedido
                                       FROM PEC_ITEM_ESTOQUE PIE
                                      INNER JOIN FOR_FORNECEDOR FF ON (FF.EMPRESA = PIE.EMPRESA AND
                                                                       FF.COD_FORNECEDOR = PIE.FORNECEDOR)
                                      WHERE PIE.EMPRESA = :empresa
                                        AND PIE.ITEM_ESTOQUE = :itemEstoque";

                var totaisFornecedor = new Dictionary<string, (PecaFornecedorDshModel fornecedor, decimal total)>();
                foreach (PecPecaBalcaoModel peca in itens)
                {
                    PecaFornecedorDshModel fornecedor = DbContext.Obter<PecaFornecedorDshModel>(sql, new { empresa = item.Empresa, itemEstoque = peca.ItemEstoque });
                    if (fornecedor?.ValorMinimoPedido == null)
                    {
                        continue;
                    }

                    totaisFornecedor.TryGetValue(fornecedor.Codigo, out var acumulado);
                    totaisFornecedor[fornecedor.Codigo] = (fornecedor, acumulado.total + peca.ValTotal);
                }

                foreach (var (fornecedor, total) in totaisFornecedor.Values)
                {
                    if (Convert.ToDouble(total) < fornecedor.ValorMinimoPedido.Value)
                    {
                        throw new BeltaroException($"Valor dos itens do fornecedor [{fornecedor.Descricao}] ({total:N2}) abaixo do valor mínimo de pedido ({fornecedor.ValorMinimoPedido.Value:N2}).", "", null, CodigoStatusWarning);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the third-party stock free to leave (DISPONIVEL of PERTENCE_TERCEIROS) covers the quantity of every
        /// item of the service.
        /// </summary>
        public bool TemPecasPertenceTerceiros(int empresa, int revenda, long contato)
        {
            var movimentaItem = new MovimentaItemModulo(DbContext);

            foreach (var item in GetPecasSelecionadas(empresa, revenda, contato).GroupBy(x => x.ItemEstoque))
            {
                decimal disponivel = Convert.ToDecimal(movimentaItem.MovimentaItem(empresa, revenda, item.Key, "DISPONIVEL", "PERTENCE_TERCEIROS", 0, null));
                if (disponivel < item.Sum(x => x.Quantidade))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The service must have at least one payment term chosen (OFI_FORMA_PAGAMENTO, origin P), else 412.
        /// </summary>
        public void ValidaSeTemCondicaoPagamentoSelecionada(DadosConfirmacaoAtendimento item)
        {
            const string sql = @"SELECT COUNT(*)
                                   FROM OFI_FORMA_PAGAMENTO
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND CONTATO = :Contato
                                    AND ORIGEM = 'P'";

            if (DbContext.ObterScalar<int>(sql, new { item.Empresa, item.Revenda, item.Contato }) == 0)
            {
                throw new BeltaroException("Nenhuma condição de pagamento foi selecionada para o atendimento.", "", null, CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Whether the service goes to dispatch (its department is a dispatch department, GER_DEPARTAMENTO.EXPEDICAO) as
        /// well as to the cashier. With verificaEnvioCaixa a service already at the cashier is refused (412).
        /// </summary>
        public bool VerificaSeFoiPraFrenteDeCaixaEExpedicao(int empresa, int revenda, long contato, bool verificaEnvioCaixa = false)
        {
            if (verificaEnvioCaixa)
            {
                selPecaPai.VerificaAtendimentoJaEnviadoAoCaixa(empresa, revenda, contato, false);
            }

            GerDepartamentoModelOfi departamento = GetDepartamentoSelecionado(empresa, revenda, contato);
            return departamento != null && GerDepartamentoModulo.DepartamentoTipoExpedicao(empresa, revenda, departamento.Departamento);
        }

        /// <summary>
        /// When the invoice is made for another client than the service's (OFI_ATENDIMENTO.CLIENTE_EMISSAO_NF against
        /// the request's client), the payment terms chosen for the service's client are deleted and true is returned,
        /// so they are chosen again for the invoice client.
        /// </summary>
        public bool ExcluiFormasPagamentoSeClienteNFForDiferente(DadosConfirmacaoAtendimento item)
        {
            const string sqlCliente = @"SELECT CLIENTE_EMISSAO_NF
                                          FROM OFI_ATENDIMENTO
                                         WHERE EMPRESA = :Empresa
                                           AND REVENDA = :Revenda
                                           AND CONTATO = :Contato";

            int clienteNf = DbContext.ObterScalar<int?>(sqlCliente, new { item.Empresa, item.Revenda, item.Contato }) ?? 0;
            if (clienteNf <= 0 || item.Cliente <= 0 || clienteNf == item.Cliente)
            {
                return false;
            }

            const string sqlDelete = @"DELETE FROM OFI_FORMA_PAGAMENTO
                                        WHERE EMPRESA = :Empresa
                                          AND REVENDA = :Revenda
                                          AND CONTATO = :Contato
                                          AND ORIGEM = 'P'";

            DbContext.Execute(sqlDelete, new { item.Empresa, item.Revenda, item.Contato });
            return true;
        }
    }
}
