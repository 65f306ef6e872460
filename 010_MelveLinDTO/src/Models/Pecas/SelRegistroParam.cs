/*
 * Settings for a selection list, with defaults for a Codigo/Descricao list using string keys, "."
 * and "," separators and multiple choice.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class SelRegistroParam {
        /// <summary>
        /// CommandText and Selecionados are the only members without a default and start null.
        /// </summary>
        public string CommandText { get; set; }
        public string CampoChave { get; set; } = "Codigo";
        public string Selecionados { get; set; }
        public bool ChaveTipoString { get; set; } = true;
        public string SeparadorCampo { get; set; } = ".";
        public string SeparadorRegistro { get; set; } = ",";
        public string[] Colunas { get; set; } = { "Codigo", "Descricao" };
        public bool MultiplaEscolha { get; set; } = true;

        public string CampoDescricao { get; set; } = "Descricao";
    }
}
