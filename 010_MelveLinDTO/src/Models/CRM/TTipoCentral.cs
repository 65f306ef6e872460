namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Nenhuma is last, so adding a type before it shifts its value.
    /// </summary>
    public enum TTipoCentral
    {
        Digitro,
        PlanetFone,
        ForIP,
        Nenhuma
    }
}
