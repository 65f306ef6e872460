/*
 * Twelve independent bools, one per call operation, with no logic tying them together.
 */
namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Which call operations the telephone exchange in use allows.
    /// </summary>
    public class TOperacoesCentral
    {
        /// <summary>
        /// Every flag defaults to false, so a new instance reports no operation as allowed until
        /// each is set.
        /// </summary>
        public bool AtenderChamada { get; set; }
        public bool BloqueioDesbloqueioRamal { get; set; }
        public bool CapturarChamada { get; set; }
        public bool CapturarChamadaEstacionada { get; set; }
        public bool Conferencia { get; set; }
        public bool DesconectarChamada { get; set; }
        public bool EstacionarChamada { get; set; }
        public bool ListarChamadasEstacionadas { get; set; }
        public bool RealizarChamada { get; set; }
        public bool ReproduzirGravacoes { get; set; }
        public bool TransferirChamada { get; set; }
        public bool TransferirChamadaImediata { get; set; }
    }
}
