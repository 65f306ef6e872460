namespace MelveLin.DTO.Models.Geral
{
    public class PecDadosIdentificacaoRomaneioSolicitadoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodigoOrigem { get; set; }
        public long Contato { get; set; }
        public int Usuario { get; set; }
        public int? CodigoItemEstoque { get; set; }
        public string Ordem { get; set; }
        public char RetornaImagem { get; set; }
    }
}
