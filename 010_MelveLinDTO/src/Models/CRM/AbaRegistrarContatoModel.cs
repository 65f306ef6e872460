/*
 * Holds display settings with no logic: boolean switches for which controls are shown or enabled,
 * and caption strings for a button and a date group and field.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class AbaRegistrarContatoModel
    {
        public bool UsarLANRERIA { get; set; }
		public bool HabilitaAlterarEncaminhado { get; set; }
		public bool ExibirBtnResgate { get; set; }
		public bool ExibirMotivo	 { get; set; }
		public bool ExibirDescricaoMotivo { get; set; }
		public string LabelBtnResgate { get; set; }
		public string LabelGrupoData { get; set; }
		public string LabelCampoData { get; set; }
		public bool BtnResgateEnabled { get; set; }

    }
}
