namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A choice row of CAC_ESCOLHA (TipoEscolha "E" a listed choice, "D" descriptive) and the
    /// score it gives when linked to a question. Escolha is -1 until the row is found or inserted.
    /// </summary>
    public class CacEscolha
    {
        public int Empresa { get; set; }
        public int Escolha { get; set; }
        public string DesEscolha { get; set; }
        public string TipoEscolha { get; set; }
        public int? Nota { get; set; }

        public CacEscolha() { }

        public CacEscolha(int empresa, int escolha, string desEscolha, string tipoEscolha, int? nota = null)
        {
            Empresa = empresa;
            Escolha = escolha;
            DesEscolha = desEscolha;
            TipoEscolha = tipoEscolha;
            Nota = nota;
        }
    }
}
