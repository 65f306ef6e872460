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
        Nenhuma,
        // codes made out: no file shows them; set to the database's values
        NDigitro,
        Microsip
    }
}
