namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Phone exchange functions. Values are implicit.
    /// </summary>
    public enum FuncaoCentralTelefonica
    {
        NovoAtendimento,
        NovoClienteIncluido
    }
}
