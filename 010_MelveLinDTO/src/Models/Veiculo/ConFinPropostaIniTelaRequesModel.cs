namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// The company, branch and user used to set up the financial proposal screen.
    /// </summary>
    public class ConFinPropostaIniTelaRequesModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
