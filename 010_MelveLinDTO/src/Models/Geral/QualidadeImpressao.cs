namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Qualidade de impressão de uma impressora: o código gravado em GER_IMPRESSORA.QUALIDADE_IMPRESSAO e o nome
    /// </summary>
    public class QualidadeImpressao
    {
        public QualidadeImpressao()
        {
        }

        public QualidadeImpressao(int codigo, string descricao)
        {
            Codigo = codigo;
            Descricao = descricao;
        }

        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
