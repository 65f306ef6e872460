/*
 * Holds a flat set of values for a vehicle note: department and client, chassis, plate, model and
 * colour codes with their descriptions, Cfop and tax code, payment condition, series, number and
 * status. No member is nullable or validated, so numbers default to 0, strings to null and
 * StatusNota to '\0'.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DadosNFEntradaSaidaVeiculoModel
    {
        public int Departamento { get; set; }

        public int ClienteEmissaoNf { get; set; }

        public string Chassi { get; set; }

        public string Placa { get; set; }

        public string Modelo { get; set; }

        public string DescricaoModelo { get; set; }

        /// <summary>
        /// PosicaoFiscal is a long here but a string in PecasOSModel, so moving it between the two
        /// needs a conversion.
        /// </summary>
        public long PosicaoFiscal { get; set; }

        public string UfCliente { get; set; }

        public string Cor { get; set; }

        public string DescricaoCor { get; set; }

        public int NroOs { get; set; }

        /// <summary>
        /// Decimal, like ValorOutras, so base-10 amounts such as 0.10 are stored exactly.
        /// </summary>
        public decimal ValorVeiculo { get; set; }

        public string DescricaoProduto { get; set; }

        public string CodEanGtin { get; set; }

        public string CodEanTribGtin { get; set; }

        public string TipoTransacao { get; set; }

        public int Cfop { get; set; }

        public int CodigoTributacao { get; set; }

        public int CondicaoPagamento { get; set; }

        public string Observacao { get; set; }

        public string TipoNfOs { get; set; }

        public string ImprimirNfVeiculoNaOs { get; set; }

        public string Serie { get; set; }

        public long NumeroNota { get; set; }

        public char StatusNota { get; set; }

        public decimal ValorOutras { get; set; }
    }
}
