/*
 * Tells a vehicle maintenance screen which controls to show or enable. It holds 33 bool flags,
 * most named after a control with a Visible or Enabled suffix. Three strings, LabelCampoChassi,
 * LabelCampoQuilometragem and SituacaoBloqueio, carry text.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class InputVisiveisMntVeiculo
    {
        /// <summary>
        /// Any flag the producer never sets reads false.
        /// </summary>
        public bool BtnFotos { get; set; }
        public bool BtnIntegraSalesVisible { get; set; }
        public bool PrecoEcommerceDrabetixVisible { get; set; }
        public bool CheckboxVeiculoDispPortalECommerceVisible { get; set; }
        public bool BtnIntegraDrabetixVisible { get; set; }
        public bool TelaReservaEnabled { get; set; }
        public bool btnFichaEnabled { get; set; }
        /// <summary>
        /// ValCustoContabil has separate Visible and Enabled flags, so the field can be shown while
        /// editing stays off.
        /// </summary>
        public bool ValCompraVisible { get; set; }
        public bool ValCustoContabilVisible { get; set; }
        public bool SituacaoEnabled { get; set; }
        public bool TelaVendaDiretaEnabled { get; set; }
        public bool BotaoCancelarReservaEnabled { get; set; }
        /// <summary>
        /// Reservation controls are spread across several flags: TelaReservaEnabled,
        /// BotaoCancelarReservaEnabled, DataFimReservaEnabled and PainelReservaFuncao53.
        /// </summary>
        public bool DataFimReservaEnabled { get; set; }
        public bool ValCustoContabilEnabled { get; set; }
        public bool PainelReservaFuncao53 { get; set; }
        public bool DescricaoEnabled { get; set; }
        public bool BtnMontarDescricao { get; set; }
        public bool BtnBloquearEnabled { get; set; }
        public bool RevendaOrigemEnabled { get; set; }
        public bool ExibeEstoqueVeicMMCVisible { get; set; }
        public bool VersaoRenaultVisible { get; set; }
        public bool ExibeSiteCarclickVisible { get; set; }
        public bool TelaSiteVisible { get; set; }
        public bool TelaSiteEnabled { get; set; }
        public bool UtilizaWebmotors { get; set; }
        public bool TelaAgregaDesagregaVisible { get; set; }
        public string LabelCampoChassi { get; set; }
        public string LabelCampoQuilometragem { get; set; }
        public string SituacaoBloqueio { get; set; }
        public bool PrecoMinimoComercEnabled { get; set; }
        public bool PrecoRevendaEnabled { get; set; }
        public bool PlanoCapitalizacaoEnabled { get; set; }
        public bool ContribuicaoEnabled { get; set; }
        public bool PrecoEcommerceDrabetixEnabled { get; set; }
        public bool LocadoControleLocacoesVisible { get; set; }
        public bool FormulaEnabled { get; set; }
    }
}
