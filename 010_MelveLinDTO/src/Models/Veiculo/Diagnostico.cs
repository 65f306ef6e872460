/*
 * Result of a vehicle check: a list of reasons the vehicle is not apt, an overall veiculoApto
 * flag, and one nullable flag for each condition checked, such as alarm, recall, theft or a
 * restriction.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class Diagnostico
    {
        /// <summary>
        /// A null list means the source sent no list, which is not the same as an empty one.
        /// </summary>
        public IList<string>? motivosParaNaoAptidao { get; set; }

        /// <summary>
        /// Every flag here is bool?, so null means the value was not supplied rather than false.
        /// </summary>
        public bool? veiculoApto { get; set; }

        public bool? veiculoBaixado { get; set; }

        public bool? veiculoComAlarme { get; set; }

        public bool? veiculoComLicenciamentoProvisorio { get; set; }

        public bool? veiculoComPendenciaDeEmissaoCrv { get; set; }

        public bool? veiculoComRecall { get; set; }

        public bool? veiculoComRestricaoImpeditivaNoDetran { get; set; }

        public bool? veiculoComRestricaoJudicial { get; set; }

        public bool? veiculoComRestricaoNaReceitaFederal { get; set; }

        public bool? veiculoComRestricaoPgfn { get; set; }

        public bool? veiculoComRouboFurto { get; set; }

        public bool? veiculoSemAtpv { get; set; }

        public bool? veiculoTemAutorizacaoTransferenciaParaEstabelecimentoDiferenteDoEstabelecimentoConsultante { get; set; }

        public bool? veiculoTemComunicacaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante { get; set; }

        public bool? veiculoTemIntencaoDeVendaParaCompradorDiferenteDoEstabelecimentoConsultante { get; set; }
    }
}
