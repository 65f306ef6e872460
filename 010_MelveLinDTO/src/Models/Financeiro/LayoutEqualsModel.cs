/*
 * Holds one record with two parallel groups of gross and net amounts, dates and int status codes,
 * one suffixed Loja and one Rede, plus a StatusConciliacao code. Each property below only reads or
 * writes its private field, with no validation or conversion.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class LayoutEqualsModel
    {
        /// <summary>
        /// These explicit backing fields behave exactly like auto-properties, since each accessor
        /// reads or writes its field unchanged. Any check added to a setter would change the
        /// behavior for every caller.
        /// </summary>
        private string _TipoRegistro;
        private int _CodigoGrupo;
        private int _CodigoTerminal;
        private int _CodigoRede;
        /// <summary>
        /// CNPJ is a long because a 14-digit number exceeds the int maximum of 2,147,483,647.
        /// Leading zeros are lost, so 01234567000100 is stored as 1234567000100 and needs
        /// ToString("D14") to get its 14 digits back.
        /// </summary>
        private long _CNPJ;
        /// <summary>
        /// The sale, expected and paid dates on both sides are strings, so ordering or comparing
        /// them depends on their text format and nothing here checks it.
        /// </summary>
        private string _DataVenda;
        private string _NSULoja;
        private string _NSURede;
        private string _CodigoAutorizacao;
        private int _NumeroParcela;
        /// <summary>
        /// The Loja and Rede amounts are separate decimal fields, so any difference between the two
        /// sides has to be computed by the caller.
        /// </summary>
        private decimal _ValorBrutoLoja;
        private decimal _ValorLiquidoLoja;
        private string _DataPrevistaPagamentoLoja;
        private string _DataPagamentoLoja;
        /// <summary>
        /// The status fields are plain ints with no enumeration here, so any int is accepted.
        /// </summary>
        private int _StatusLoja;
        private decimal _ValorBrutoRede;
        private decimal _ValorLiquidoRede;
        private string _DataPrevisaoPagamentoRede;
        private string _DataPagamentoRede;
        private int _StatusRede;
        private int _StatusConciliacao;
        private string _Transacao;
        /// <summary>
        /// ValorTaxaJuros is decimal, like the other amounts, so it mixes with them without
        /// conversion.
        /// </summary>
        private decimal _ValorTaxaJuros;

        public string TipoRegistro { get => _TipoRegistro; set => _TipoRegistro = value; }
        public int CodigoGrupo { get => _CodigoGrupo; set => _CodigoGrupo = value; }
        public int CodigoTerminal { get => _CodigoTerminal; set => _CodigoTerminal = value; }
        public int CodigoRede { get => _CodigoRede; set => _CodigoRede = value; }
        public long CNPJ { get => _CNPJ; set => _CNPJ = value; }
        public string DataVenda { get => _DataVenda; set => _DataVenda = value; }
        public string NSULoja { get => _NSULoja; set => _NSULoja = value; }
        public string NSURede { get => _NSURede; set => _NSURede = value; }
        public string CodigoAutorizacao { get => _CodigoAutorizacao; set => _CodigoAutorizacao = value; }
        public int NumeroParcela { get => _NumeroParcela; set => _NumeroParcela = value; }
        public decimal ValorBrutoLoja { get => _ValorBrutoLoja; set => _ValorBrutoLoja = value; }
        public decimal ValorLiquidoLoja { get => _ValorLiquidoLoja; set => _ValorLiquidoLoja = value; }
        public string DataPrevistaPagamentoLoja { get => _DataPrevistaPagamentoLoja; set => _DataPrevistaPagamentoLoja = value; }
        public string DataPagamentoLoja { get => _DataPagamentoLoja; set => _DataPagamentoLoja = value; }
        public int StatusLoja { get => _StatusLoja; set => _StatusLoja = value; }
        public decimal ValorBrutoRede { get => _ValorBrutoRede; set => _ValorBrutoRede = value; }
        public decimal ValorLiquidoRede { get => _ValorLiquidoRede; set => _ValorLiquidoRede = value; }
        public string DataPrevisaoPagamentoRede { get => _DataPrevisaoPagamentoRede; set => _DataPrevisaoPagamentoRede = value; }
        public string DataPagamentoRede { get => _DataPagamentoRede; set => _DataPagamentoRede = value; }
        public int StatusRede { get => _StatusRede; set => _StatusRede = value; }
        public int StatusConciliacao { get => _StatusConciliacao; set => _StatusConciliacao = value; }
        public string Transacao { get => _Transacao; set => _Transacao = value; }
        public decimal ValorTaxaJuros { get => _ValorTaxaJuros; set => _ValorTaxaJuros = value; }
    }
}
