/*
 * Counterpart of TelaPecaShowResult for services, made of boolean Visible and Enabled switches
 * plus one caption string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class TelaServicoShowResult
    {
        /// <summary>
        /// This type and TelaPecaShowResult share ColunaClaimNoIlsVisible, AlterarNroSgEnabled,
        /// AlterarNroSgVisible, AlterarMecanicoEnabled, DetalhesEnabled and TodasOpcoesDisabled.
        /// </summary>
        public bool ColunaClaimNoIlsVisible { get; set; }
        public bool ColunaServicoTerceiroVisible { get; set; }
        public bool ColunaNroRequisicaoServVisible { get; set; }
        public bool ColunaDescricaoSituacaoVisible { get; set; }
        public bool AlterarNroSgEnabled { get; set; }
        public bool AlterarNroSgVisible { get; set; }
        public bool AbrirServicoEnabled { get; set; }
        public bool ExcluirServicoEnabled { get; set; }
        public bool BloquearServicoEnabled { get; set; }
        public bool DesbloquearServicoEnabled { get; set; }
        public bool AlterarDescricaoEnabled { get; set; }
        public bool AlterarMecanicoEnabled { get; set; }
        public bool AlterarServicoEnabled { get; set; }
        public bool AlterarValorUnitarioEnabled { get; set; }
        public bool AlterarTempoEnabled { get; set; }
        public bool DetalhesEnabled { get; set; }
        public bool ExcluirServicoSeguroEnabled { get; set; }
        public bool NfRemServTerceiroEnabled { get; set; }
        /// <summary>
        /// The caption is null unless set, and nothing here ties it to NfRemServTerceiroEnabled.
        /// </summary>
        public string NfRemServTerceiroCaption { get; set; }
        public bool TodasOpcoesDisabled { get; set; }
    }
}
