/*
 * Carries a whole proposal in one request: company, revenda, contact and client keys, the vehicle
 * or model specification, price parts, discount and entry values, notes, and nested payment,
 * financing and accessory data. The class computes nothing, so totals such as ValTotal and
 * SaldoFinanciar are taken exactly as sent.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta
{
    public class ManterPropostaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Usuario { get; set; }
        /// <summary>
        /// Contato is an int here, while AdiantamentoRequest and CancelarPropostaRequest carry it
        /// as a long, so copying from those needs an explicit cast.
        /// </summary>
        public int Contato { get; set; }
        public int Cliente { get; set; }
        public int? ClienteProprietario { get; set; }
        public int? ClienteResponsavel { get; set; }
        public string Veiculo { get; set; }
        public int? EmpresaVeiculo { get; set; }
        /// <summary>
        /// These two flags are independent of Veiculo and the model fields, and nothing in this
        /// type ties them together.
        /// </summary>
        public bool PropostaSemVeiculo { get; set; }
        public bool PropostaFirmOrder { get; set; }
        public string Modelo { get; set; }
        public string CorExterna { get; set; }
        public string CorInterna { get; set; }
        public int? AnoFabrica { get; set; }
        public int? AnoModelo { get; set; }
        public string Combustivel { get; set; }
        public decimal ValModelo { get; set; }
        public string Pacote { get; set; }
        public decimal ValPacote { get; set; }
        public decimal ValBase { get; set; }
        public decimal ValFrete { get; set; }
        public decimal ValBonus { get; set; }
        public decimal ValSeguro { get; set; }
        public decimal ValDesconto { get; set; }
        /// <summary>
        /// PerDesconto is decimal here, while PerEntrada below and EdtPerDescontoRequest use
        /// double, so copying between them needs an explicit cast.
        /// </summary>
        public decimal PerDesconto { get; set; }
        public decimal ValTotal { get; set; }
        public decimal ValEntrada { get; set; }
        public double PerEntrada { get; set; }
        public decimal TotalEntrada { get; set; }
        /// <summary>
        /// Nullable decimal here, whereas ValidaSaldoResult returns SaldoFinanciar as a nullable
        /// double.
        /// </summary>
        public decimal? SaldoFinanciar { get; set; }
        public string MemoObs { get; set; }
        public string MemoObservacaoInterna { get; set; }
        public char? Edicao { get; set; }
        public int? Categoria { get; set; }
        public int? TipoVenda { get; set; }
        public int Sequencia { get; set; }
        /// <summary>
        /// The lists and Financiamento are null unless the caller supplies them.
        /// </summary>
        public List<CondicaoPagamentoModel> CondicoesPagamento { get; set; }
        public FinanciamentoModel Financiamento { get; set; }
        public bool? VendaGerente { get; set; }
        public int? FormaContato { get; set; }
        public int? OrigemTrafego { get; set; }
        public List<ObjetoAcessorioModel> Acessorios { get; set; }
    }
}
