/*
 * Holds log settings for one process: description and names, a debug flag kept as a char, an
 * optional retention configuration code with its name, and extra configuration text.
 */
namespace MelveLin.DTO.Models.SisLog
{
    public class SisProcessoLogModel
    {
        public int Processo { get; set; }
        public string Descricao { get; set; }
        public string NomeOriginalDoProcesso { get; set; }
        public char GravaDebug { get; set; }
        public int? ConfiguracaoRetencao { get; set; }
        public string NomeConfiguracao { get; set; }
        public string ConfiguracaoAdicional { get; set; }
    }
}
