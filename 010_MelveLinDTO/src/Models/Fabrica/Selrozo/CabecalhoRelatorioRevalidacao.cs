namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// Header of the revalidation parameters report (RelatorioVeiRevalidacaoModulo): company, dealer,
    /// its trade name and the name of the user who prints it.
    /// </summary>
    public class CabecalhoRelatorioRevalidacao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Usuario { get; set; }
        public string NomeFantasia { get; set; }
    }
}
