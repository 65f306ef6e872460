/*
 * Extends attendance identification with an optional item code, an Ordem string and a
 * RetornaImagem char.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecDadosIdentificacaoRomaneioSolicitadoModel : DadosIdentificacaoAtendimentoModel
    {
        public int? CodigoItemEstoque { get; set; }
        public string Ordem { get; set; }
        public char RetornaImagem { get; set; }
    }
}
