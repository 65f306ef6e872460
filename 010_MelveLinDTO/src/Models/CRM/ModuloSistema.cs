namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// System modules. Values are implicit, starting at 0.
    /// </summary>
    public enum ModuloSistema
    {
        Principal,
        FAA,
        VEP,
        LDV
    }
}
