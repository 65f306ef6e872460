namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Person kind of a client (FISJUR): F = Fisica, J = Juridica, O = Orgao.
    /// </summary>
    public enum TipoPessoa
    {
        Fisica,
        Juridica,
        Orgao
    }
}
