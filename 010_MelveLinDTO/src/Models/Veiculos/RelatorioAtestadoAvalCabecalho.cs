namespace MelveLin.DTO.Models.Veiculos
{
    /// <summary>
    /// Header of the appraisal certificate report: company, dealer, its trade name and the name of
    /// the user who prints it.
    /// </summary>
    public class RelatorioAtestadoAvalCabecalho
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Usuario { get; set; }
        public string NomeFantasia { get; set; }
    }
}
