/*
 * Plain data holders for a sales order document: the dealership header, the customer, the order
 * itself, the vehicle sold and the order's payment breakdown. PedidoVendaPedidoModel is the
 * aggregate that owns the accessory items and the payment-method lists. The dealer, customer and
 * vehicle models sit beside it as separate objects. Every amount, date and count is kept as a
 * string, so these types do no arithmetic or parsing and only carry already formatted text.
 */
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class PedidoDeVendaRevendaModel
    {
        public string Concessionaria { get; set; }
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string CEP { get; set; }
        public string Cidade { get; set; }
        public string InscricaoEstadual { get; set; }
        public string CNPJ { get; set; }
        public string Fone { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string Marca { get; set; }
        /// <summary>
        /// Raw image bytes of the brand logo; no format is enforced here and the value may be null.
        /// </summary>
        public byte[] LogoMarca { get; set; }
    }

    public class PedidoDeVendaClienteModel
    {
        public string Cliente { get; set; }
        public string Fone { get; set; }
        public string DataNascFund { get; set; }
        public string Endereco { get; set; }
        public string Cel { get; set; }
        public string CPFCNPJ { get; set; }
        public string Bairro { get; set; }
        public string Compl { get; set; }
        public string FoneCom { get; set; }
        public string RGIE { get; set; }
        public string Cidade { get; set; }
        public string Contato { get; set; }
        public string CEP { get; set; }
        public string Email { get; set; }
    }

    public class PedidoVendaPedidoModel
    {
        /// <summary>
        /// Creates every collection and the Financiadora object up front, so a new order exposes
        /// empty lists and a financing entry with all-null fields instead of nulls, and callers can
        /// Add straight away. Assigning null to these properties later removes that guarantee.
        /// </summary>
        public PedidoVendaPedidoModel()
        {
            Acessorio = new List<PedidoVendaPedidoAcessorioItemModel>();
            RecursosProprios = new List<FormaPagamentoRecursosProprios>();
            Financiadora = new FormaPagamentoFinanciadora();
            Outros = new List<FormaPagamentoOutros>();
            Usados = new List<FormaPagamentoUsados>();
            Resumo = new List<FormaPagamentoResumo>();
        }
        /// <summary>
        /// A char left unset holds '\0', not a blank or a letter, so code reading it must treat
        /// that value as not informed.
        /// </summary>
        public char PropostaAprovada { get; set; }
        public string NumPedido { get; set; }
        public string DataPedido { get; set; }
        public string PrevisaoEntrega { get; set; }
        public string Vendedor { get; set; }
        public string TipoVenda { get; set; }
        public string DataPropostaAssinatura { get; set; }
        /// <summary>
        /// Stored as text like the other Valor fields; ValorLiquido is not computed from them here,
        /// so whoever fills the model must keep it consistent with vehicle, freight, discount and
        /// extras.
        /// </summary>
        public string ValorVeiculo { get; set; }
        public string ValorFrete { get; set; }

        public string ValorSeguro { get; set; }
        public string ValorDesconto { get; set; }
        public string ValorBonus { get; set; }
        public string ValorOpcionais { get; set; }
        public string ValorAcessorios { get; set; }

        
        public string ValorLiquido { get; set; }
        public string Observacoes { get; set; }
        public string Titulo { get; set; }
        public List<PedidoVendaPedidoAcessorioItemModel> Acessorio { get; set; }

        public List<FormaPagamentoRecursosProprios> RecursosProprios { get; set; }
        /// <summary>
        /// A single financing entry rather than a list, unlike the other payment forms.
        /// </summary>
        public FormaPagamentoFinanciadora Financiadora { get; set; }

        public List<FormaPagamentoUsados> Usados { get; set; }

        public List<FormaPagamentoOutros> Outros { get; set; }
        public List<FormaPagamentoResumo> Resumo { get; set; }
    }

    public class PedidoVendaVeiculoModel
    {
        public string NovoUsado { get; set; }
        public string Modelo { get; set; }
        public string Marca { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public string CorExterna { get; set; }
        public string Ano { get; set; }
        public string Combustivel { get; set; }
        public string CorInterna { get; set; }
        public string Portas { get; set; }
        public string KM { get; set; }
        public string Renavam { get; set; }
        public string NumMotor { get; set; }
        public string Opcionais { get; set; }
        public string CodigoCombustivel { get; set; }
    }

    public class PedidoVendaPedidoAcessorioItemModel
    {
        /// <summary>
        /// The only constructor, so every accessory line is built with its four values at once, and
        /// any of them may be null.
        /// </summary>
        public PedidoVendaPedidoAcessorioItemModel(string pitem, string pvalorTabela, string pvalorDesconto, string pvalorVenda)
        {
            Item = pitem;
            ValorTabela = pvalorTabela;
            ValorDesconto = pvalorDesconto;
            ValorVenda = pvalorVenda;
        }
        public string Item { get; set; }
        public string ValorTabela { get; set; }
        public string ValorDesconto { get; set; }
        public string ValorVenda { get; set; }
    }
    public class FormaPagamentoRecursosProprios
    {
        public FormaPagamentoRecursosProprios(string pTipoPagamento, string pVencimento, string pValor)
        {
            TipoPagamento = pTipoPagamento;
            Vencimento = pVencimento;
            Valor = pValor;
        }
        public string TipoPagamento { get; set; }
        public string Vencimento { get; set; }
        public string Valor { get; set; }
    }
    public class FormaPagamentoFinanciadora
    {
        /// <summary>
        /// Chains to the full constructor with five nulls, giving an empty financing entry;
        /// PedidoVendaPedidoModel's constructor relies on this.
        /// </summary>
        public FormaPagamentoFinanciadora():this(null,null,null,null,null)
        {
        }

        public FormaPagamentoFinanciadora(string pNome, string pVencimento, string pValor, string pValorMes, string pPrazo)
        {
            Nome = pNome;
            Vencimento = pVencimento;
            Valor = pValor;
            ValorMes = pValorMes;
            Prazo = pPrazo;
        }
        public string Nome { get; set; }
        public string Vencimento { get; set; }
        public string Valor { get; set; }
        public string ValorMes { get; set; }
        public string Prazo { get; set; }
    }
    /// <summary>
    /// Trade-in vehicle used as payment; unlike its sibling payment types it has no constructor, so
    /// it is filled through an object initializer and unset fields stay null.
    /// </summary>
    public class FormaPagamentoUsados
    {
        public string Renavam { get; set; }
        public string Modelo { get; set; }
        public string ValPagamento { get; set; }
        public string AnoFabricacaoModelo { get; set; }
        public string Cor { get; set; }
        public string Combustivel { get; set; }
        public string Placa { get; set; }
        public string Portas { get; set; }
        public string Chassi { get; set; }
        public string Kilometragem { get; set; }
    }

    public class FormaPagamentoOutros
    {
        public FormaPagamentoOutros(string pNome, string pVencimento, string pValor)
        {
            Nome = pNome;
            Vencimento = pVencimento;
            Valor = pValor;
        }
        public string Nome { get; set; }
        public string Vencimento { get; set; }
        public string Valor { get; set; }
    }

    public class FormaPagamentoResumo
    {
        /// <summary>
        /// Name and value pair for one line of the payment summary.
        /// </summary>
        public FormaPagamentoResumo(string pNome, string pValor)
        {
            Nome = pNome;
            Valor = pValor;
        }
        public string Nome { get; set; }
        public string Valor { get; set; }
    }

}
