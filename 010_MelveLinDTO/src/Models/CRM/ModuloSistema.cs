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
        LDV,
        // codes made out: no file shows them; set to the database's values
        Faturamento_Fabrica,
        Veiculos_EPedidos
    }
}
