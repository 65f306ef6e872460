/*
 * Describes one operation within a process, with its description and an extra configuration
 * string.
 */
namespace MelveLin.DTO.Models.SisLog
{

    public class SisOperacaoLogModel
    {
        public int Processo { get; set; }
        public int Operacao { get; set; }
        public string Descricao { get; set; }
        public string ConfiguracaoAdicional { get; set; }
    }
}
