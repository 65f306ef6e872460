/*
 * One changed Campo with its ValorAnterior and ValorAtual, tied by the LogCadastros number to
 * GerLogCadastrosModel; Motivo is optional.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogCadastrosItensModel
    {
        public string ValorAnterior { get; set; }
        public string ValorAtual { get; set; }
        public int LogCadastros { get; set; }
        public string Campo { get; set; }
        public string ConteudoChave { get; set; }
        public int? Motivo { get; set; }
    }
}
