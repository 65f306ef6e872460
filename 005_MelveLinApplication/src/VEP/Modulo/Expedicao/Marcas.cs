namespace MelveLin.Application.VEP.Modulo.Expedicao
{
    /// <summary>
    /// Brands compared by name with the dealership's brand (GER_REVENDA's brand code, e.g. "RENNOTIA").
    /// </summary>
    public enum Marcas
    {
        // codes made out: no file shows them; set to the database's values
        RENNOTIA = 1
    }
}
