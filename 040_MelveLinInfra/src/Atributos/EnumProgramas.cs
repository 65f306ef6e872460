namespace MelveLin.Infra.Atributos
{
    /// <summary>
    /// Programs (screens) of the billing registrations, as the route attributes of their
    /// controllers list them.
    /// </summary>
    public enum EnumProgramas
    {
        // codes made out: no file shows them; set to the database's values
        FatClienteCadastro = 9301,
        FatCepCadastro = 9302
    }
}
