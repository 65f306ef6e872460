/*
 * Returns which buttons are enabled after a transfer-invoice import, the return branch and
 * customer, and whether a tab is visible.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ImportarItensNotaTransferenciaFinalResult
    {
        /// <summary>
        /// Plain bools, so any flag that is left unset comes back false, which means disabled or
        /// hidden.
        /// </summary>
        public bool BtnAlterarEnabled { get; set; }
        public bool BtnIncluirPecaEnabled { get; set; }
        public bool BtnLerPedidoEnabled { get; set; }
        public bool BtnExcluirPecaEnabled { get; set; }
        public bool BtnImportarEnabled { get; set; }
        public bool BtnLerOSEnabled { get; set; }
        public int? RevendaDevol { get; set; }
        public int? ClienteDevol { get; set; }
        public bool TabOutroCodPegaTranfVisible { get; set; }
    }
}
