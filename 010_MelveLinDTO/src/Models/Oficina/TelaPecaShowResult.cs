/*
 * Result holding boolean Visible and Enabled switches for actions and columns, plus one caption
 * string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class TelaPecaShowResult
    {
        /// <summary>
        /// Every bool here defaults to false, so any switch the caller leaves unset stays false.
        /// </summary>
        public bool ColunaClaimNoIlsVisible { get; set; }
        public bool AlterarNroSgVisible { get; set; }
        public bool PecaExternaVisible { get; set; }
        /// <summary>
        /// PecaExternaCaption is null unless set, independently of the PecaExterna flags.
        /// </summary>
        public string PecaExternaCaption { get; set; }
        public bool BloquearPecaEnabled { get; set; }
        public bool DesbloquearPecaEnabled { get; set; }
        public bool AlterarMecanicoEnabled { get; set; }
        public bool AlterarPrecoUnitarioPecaEnabled { get; set; }
        public bool AtualizarPrecoUnitarioPecaEnabled { get; set; }
        public bool DetalhesEnabled { get; set; }
        public bool RelacaoDePecasEnabled { get; set; }
        public bool RelatorioSeparacaoPecasEnabled { get; set; }
        public bool ExcluirPecaEnabled { get; set; }
        public bool DevolverPecaEnabled { get; set; }
        public bool TransfereTerceirosAlocadoEnabled { get; set; }
        public bool AlterarNroSgEnabled { get; set; }
        public bool PecaExternaEnabled { get; set; }
        public bool TransferirItemOsEnabled { get; set; }
        public bool RentabilidadeIndividualEnabled { get; set; }
        public bool RentabilidadeGrupoEnabled { get; set; }
        /// <summary>
        /// TodasOpcoesDisabled is a separate flag; nothing in this type derives it from or applies
        /// it to the other switches.
        /// </summary>
        public bool TodasOpcoesDisabled { get; set; }
    }
}
