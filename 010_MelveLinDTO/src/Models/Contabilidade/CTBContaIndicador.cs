namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Indicator option of an account; the account stores only Codigo (CTB_CONTA.CODIGO).
    /// </summary>
    public class CTBContaIndicador
    {
        public string? Descricao { get; set; }
        public int Codigo { get; set; }

        public CTBContaIndicador()
        {
        }

        public CTBContaIndicador(string? descricao, int codigo)
        {
            Descricao = descricao;
            Codigo = codigo;
        }
    }
}
