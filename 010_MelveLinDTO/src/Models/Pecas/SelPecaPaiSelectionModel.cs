/*
 * Represents a part line in a selection, extending the incoming item data with company, origin,
 * stock identity, quantities, computed totals, discount percentages and tax values. Inicializa
 * copies the item and origin data and derives the total and the discount percentages. The three
 * Preenche methods fill stock identity, revenda stock figures and tax amounts from their own
 * models. Those methods touch disjoint fields, so they can run in any order.
 * SelPecaPaiResumoSelectionModel and its Request counterpart hold selection-wide totals.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiSelectionModel : SelPecaPaiDadosOrigemParaSelecao
    {
        public PecItemImpostosModel Impostos { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Origem { get; set; }
        public int Usuario { get; set; }
        public int Ordem { get; set; }
        public string ItemEstoquePublico { get; set; }
        public string ItemEstoquePaf { get; set; }
        public string DescricaoItemEstoque { get; set; }
        public string Localizacao { get; set; }
        public double ValorTotal { get; set; }
        public double PercentualDesconto { get; set; }
        public double? PercentualDescontoBeltaroPromo { get; set; }
        public double? PercentualDescontoTotal { get; set; }
        public double QuantidadeDisponivel { get; set; }
        public double QuantidadePertenceTerceiros { get; set; }
        public double ValorIPI { get; set; }
        public double ValorPisCofins { get; set; }
        public double ValorIcms { get; set; }
        public double ValorIcmsRetido { get; set; }
        public double? ValorIcmsOperacaoPropria { get; set; }
        public double Rentabilidade { get; set; }
        public double? ValorIcmsComoDesconto { get; set; }
        public double? RentabilidadePercentual { get; set; }
        public double? Despesas { get; set; }
        public string LoteEconomico { get; set; }
        public string Fornecedor { get; set; }

        public byte[] Imagem { get; set; }

        /// <summary>
        /// Requires origem.configuracaoOrigem to be set. It also needs origem.parametrosSelecao
        /// whenever dados.NroSolicitacao is null or not positive.
        /// </summary>
        public void Inicializa(
            SelPecaPaiDadosOrigemParaSelecao dados, 
            SelPecaPaiConfiguraOrigemModel origem, 
            int numeroDeOrdem, 
            int contadorItem, 
            bool usaRentabilidadeReal= false
            )
        {
            ItemEstoque = dados.ItemEstoque;
            Quantidade = dados.Quantidade;
            ValorUnitario = dados.ValorUnitario;
            Desconto = dados.Desconto;
            // A null promotional discount is stored as 0, so the later ?? 0 fallbacks never apply
            // after this line. DescontoUnitarioBeltaroPromo reads this stored value.
            DescontoBeltaroPromo = dados.DescontoBeltaroPromo.GetValueOrDefault(0);
            // Gives the promotional share as a percentage of the unit value. With ValorUnitario
            // 50, Quantidade 2 and DescontoBeltaroPromo 10, the unit share is 5 and the result is
            // 10. Unit values of 0.01 or less yield 0.
            PercentualDescontoBeltaroPromo = ValorUnitario > 0.01 && DescontoUnitarioBeltaroPromo > 0 ? (100 * DescontoUnitarioBeltaroPromo / ValorUnitario).Trunca(4) : 0;
            
            // Gives the total discount as a percentage of the gross value. With the same example
            // and Desconto 20, the result is 100 * 30 / 100 = 30. It yields 0 when the quantity is
            // not positive.
            PercentualDescontoTotal = ValorUnitario > 0.01 && (Desconto + (DescontoBeltaroPromo ?? 0) > 0) && Quantidade > 0 ? (100 * (Desconto + (DescontoBeltaroPromo ?? 0)) / (ValorUnitario * Quantidade)).Trunca(4) : 0;

            // Subtracts both discounts from the gross value, and only the discount sum goes
            // through Trunca. The same example gives 50 * 2 - 30 = 70.
            ValorTotal = ValorUnitario * Quantidade - (Desconto+ (DescontoBeltaroPromo ?? 0)).Trunca(4);
            
            // Spreads Desconto per unit and adds the promotional unit share. The same example
            // gives (20 / 2 + 5) / 50 * 100 = 30.
            PercentualDesconto = ValorUnitario > 0.01 && (Desconto + (DescontoUnitarioBeltaroPromo)) > 0 && Quantidade > 0 ? (100 * ((Desconto / Quantidade) + DescontoUnitarioBeltaroPromo) / ValorUnitario).Trunca(4) : 0;
            Ordem = numeroDeOrdem;
            ContadorItem = contadorItem;
            Empresa = origem.configuracaoOrigem.Empresa;
            Revenda = origem.configuracaoOrigem.Revenda;
            Origem = origem.configuracaoOrigem.CodigoOrigem;

            Usuario = origem.configuracaoOrigem.Usuario;
            // Falls back to the origin's Solicitacao when the item's number is null or not
            // positive.
            NroSolicitacao = dados.NroSolicitacao > 0 ? dados.NroSolicitacao : origem.parametrosSelecao.Solicitacao;
            Kit = dados.Kit;
            KitEditavel = dados.KitEditavel;

            PermitirItemCoringa = dados.PermitirItemCoringa;
            ItemCoringa = dados.ItemCoringa;
            Aprovacao = dados.Aprovacao;
            // Assigning through IndTot keeps the inverted integer storage equal to the source's.
            IndTot = dados.IndTot;
        }

        /// <summary>
        /// Copies the stock identity fields: public code, description, economic lot and supplier.
        /// </summary>
        public void PreencheDadosIdentificacaoEstoque(Models.Pecas.PecItemEstoqueDadosReferenciaNaSelecaoModel dados)
        {
            ItemEstoquePublico = dados.ItemEstoquePublico;
            DescricaoItemEstoque = dados.DescricaoItemEstoque;
            LoteEconomico = dados.LoteEconomico;
            Fornecedor = dados.Fornecedor;
        }

        /// <summary>
        /// Copies the location and the available and third-party quantities from the revenda data.
        /// </summary>
        public void PreencheDadosIdentificacaoRevenda(Models.Pecas.PecItemRevendaDadosReferenciaNaSelecaoModel dados)
        {
            Localizacao = dados.Localizacao;
            QuantidadeDisponivel = dados.QuantidadeDisponivel;
            QuantidadePertenceTerceiros = dados.QuantidadePertenceTerceiros;
        }

        /// <summary>
        /// IcmsRetido, Icms, Ipi and PisCofins in dados must be non-null. Only their Valor amounts
        /// are copied, and the Impostos property is left unchanged.
        /// </summary>
        public void PreencheImpostos(Models.Pecas.PecItemImpostosModel dados)
        {
            ValorIcmsOperacaoPropria = dados.ValorIcmsOperacaoPropria;
            ValorIcmsComoDesconto = dados.ValorIcmsComoDesconto;
            ValorIcmsRetido = dados.IcmsRetido.Valor;
            ValorIcms = dados.Icms.Valor;
            ValorIPI = dados.Ipi.Valor;
            ValorPisCofins = dados.PisCofins.Valor;
        }
    }

    /// <summary>
    /// Holds selection-wide totals for sale, discount, net, IPI, ICMS as discount, retained ICMS,
    /// expenses and profitability.
    /// </summary>
    public class SelPecaPaiResumoSelectionModel
    {
        public double RentabilidadeTotal { get; set; }
        public double RentabilidadePercentual { get; set; }
        public double TotalDesconto { get; set; }
        public double TotalDespesas { get; set; }
        public double TotalIPI { get; set; }
        public double TotalIcmsComoDesconto { get; set; }
        public double TotalIcmsRetido { get; set; }
        public double TotalLiquido { get; set; }
        public double TotalVenda { get; set; }
    }

    /// <summary>
    /// Request-side version of the summary, which also carries the contact, one item's stock code
    /// and quantity, ICMS and expense values, and Gratuidade.
    /// </summary>
    public class SelPecaPaiResumoSelectionModelRequest
    {
        public long? Contato { get; set; }
        public double TotalVenda { get; set; }
        public double TotalDesconto { get; set; }
        public double TotalLiquido { get; set; }
        public double TotalIcmsComoDesconto { get; set; }
        public double TotalIPI { get; set; }
        public double TotalDespesas { get; set; }
        public double VlrICMS { get; set; }
        public double TotalIcmsRetido { get; set; }
        public double RentabilidadeTotal { get; set; }
        public double Quantidade { get; set; }
        public int ItemEstoque { get; set; } 
        public double VlrDespesa { get; set; }
        public double RentabilidadePercentual { get; set; }
        public int Gratuidade { get; set; }
    }
}
