/*
 * Plain data holders for vehicle billing: two filter shapes for listing billing transactions and
 * one for confirming a sale's report data. None of them carries attributes, so nothing here
 * validates input or names database columns. Unset numbers stay 0 and unset strings stay null.
 */
namespace MelveLin.DTO.Models.Veiculo
{

    public class ListarTransacaoFaturamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Uf { get; set; }
        public int Categoria { get; set; }
        public string OperacaoFiscal { get; set; }
        public int CodTributacaoVeiculo { get; set; }
        /// <summary>
        /// Only the first listing filter has this flag. The fiscal-position variant below replaces
        /// it with PosicaoFiscal.
        /// </summary>
        public bool LeasingInterestadualVeiculoNovo { get; set; }
        public string VeiculoNovoUsado { get; set; }
    }

    public class ListarTransacaoFaturamentoPosicaoFiscalModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Uf { get; set; }
        public int Categoria { get; set; }
        public string OperacaoFiscal { get; set; }
        public int CodTributacaoVeiculo { get; set; }
        public long PosicaoFiscal { get; set; }
        public string VeiculoNovoUsado { get; set; }
    }

    public class ConfimarVendaDadosInformeVendaModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        /// <summary>
        /// Both are nullable, so null means the value was not supplied, which is distinct from 0.
        /// </summary>
        public int? ModalidadeVendaLorneren { get; set; }
        public int? QtdParcelas { get; set; }
    }
}
