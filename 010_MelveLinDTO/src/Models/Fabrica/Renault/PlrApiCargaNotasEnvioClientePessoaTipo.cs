namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Values of PlrApiCargaNotasEnvioCliente.Tipo (the "tipo" of the invoice customer sent to the PLR API).
    /// </summary>
    public static class PlrApiCargaNotasEnvioClientePessoaTipo
    {
        // codes made out: no file shows them; set to the PLR API's values
        public const int Fisica = 1;
        public const int Juridica = 2;
    }
}
