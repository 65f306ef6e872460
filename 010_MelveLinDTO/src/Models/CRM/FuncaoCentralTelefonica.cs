namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Phone exchange functions. Values are implicit.
    /// </summary>
    public enum FuncaoCentralTelefonica
    {
        NovoAtendimento,
        NovoClienteIncluido,
        // codes made out: no file shows them; set to the database's values
        Atendimento,
        Venda
    }
}
