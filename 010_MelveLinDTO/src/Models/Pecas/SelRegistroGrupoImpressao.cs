namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Search request of the part groups for tag printing, limited to one company by Empresa.
    /// </summary>
    public class SelRegistroGrupoImpressao : MelveLin.Utils.CNPComponentes.BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
