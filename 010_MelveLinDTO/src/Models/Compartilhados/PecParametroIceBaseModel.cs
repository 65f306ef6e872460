namespace MelveLin.DTO.Models.Compartilhados
{
    /// <summary>
    /// Base key of PecParametroIce rows: Empresa and Revenda.
    /// </summary>
    public class PecParametroIceBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
